/*
 * Hands the injected BonusMemoView and the event dispatcher to shared mini-game mediator logic,
 * forwarding registration and destruction to it.
 */
using strange.extensions.mediation.impl;

namespace Velterel.View
{
    public class BonusMemoMediator : EventMediator
    {
        [Inject] public BonusMemoView View { get; set; }

        private BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();
        
        public override void OnRegister()
        {
            _mediatorLogic.Init(View, dispatcher);
            _mediatorLogic.HandleOnRegister();
        }
        
        private void OnDestroy()
        {
            _mediatorLogic.HandleOnRemove();
        }
    }
}
