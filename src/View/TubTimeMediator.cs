/*
 * Strange IoC mediator that passes the injected TubTimeView and the event dispatcher to a
 * BaseMiniGameMediatorLogic, forwarding registration to it and treating Unity's OnDestroy as
 * removal.
 */
using strange.extensions.mediation.impl;

namespace Velterel.View
{
    public class TubTimeMediator : EventMediator
    {
        private BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();

        [Inject]
        public TubTimeView View { get; set; }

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
