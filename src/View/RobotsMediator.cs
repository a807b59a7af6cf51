/*
 * Connects the injected RobotsView to a BaseMiniGameMediatorLogic. OnRegister passes it the view
 * and dispatcher, then runs its register handling; OnDestroy runs its remove handling.
 */
using strange.extensions.mediation.impl;

namespace Velterel.View
{
    public class RobotsMediator : EventMediator
    {
        BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic ();

        [Inject]
        public RobotsView View { get; set; }

        public override void OnRegister(){
            _mediatorLogic.Init (View, dispatcher);
            _mediatorLogic.HandleOnRegister ();
        }

        void OnDestroy(){
            _mediatorLogic.HandleOnRemove ();
        }
    }
}
