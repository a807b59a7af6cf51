/*
 * Connects the injected BonusNameView to the shared mini-game mediator logic: registering sets
 * that logic up with the view and the event dispatcher, and destroying the mediator hands removal
 * to the same object.
 */
using UnityEngine;
using DG.Tweening;
using Velterel.Constants;
using Velterel.Model;
using Velterel.Service;
using Velterel.Utils;
using Velterel.View.Utils;

namespace Velterel.View
{
    public class BonusNameMediator : strange.extensions.mediation.impl.EventMediator
    {
        private BaseMiniGameMediatorLogic _mediatorLogic = new BaseMiniGameMediatorLogic();

        [Inject]
        public BonusNameView View { get; set; }

        public override void OnRegister()
        {
            _mediatorLogic.Init(View, dispatcher);
            _mediatorLogic.HandleOnRegister();
        }

        void OnDestroy()
        {
            _mediatorLogic.HandleOnRemove();
        }
    }
}
