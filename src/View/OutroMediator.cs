/*
 * Forwards two requests from the outro view, opening a mini-game and buying, onto this mediator's
 * dispatcher, passing the event data through unchanged. Listeners are added in OnRegister and
 * removed in OnDestroy with the same handler methods.
 */
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using static Velterel.Controller.ScreensEventPayloads;
using Velterel.Model;
using Velterel.Controller;

namespace Velterel.View
{
    public class OutroMediator : EventMediator
    {
        [Inject]
        public OutroView View { get; set; }

        public override void OnRegister()
        {
            View.dispatcher.AddListener(ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
            View.dispatcher.AddListener(PurchasesEvent.WantBuy, ViewWantBuyHandler);
        }

        /// <summary>
        /// This is Unity's destroy message on this component, not an override. It detaches the same
        /// method groups that OnRegister attached.
        /// </summary>
        private void OnDestroy()
        {
            View.dispatcher.RemoveListener(ScreensEvent.WantOpenMiniGame, ViewWantOpenMiniGameHandler);
            View.dispatcher.RemoveListener(PurchasesEvent.WantBuy, ViewWantBuyHandler);
        }

        private void ViewWantOpenMiniGameHandler(IEvent payload)
        {
            // Only payload.data is forwarded. The event type is re-dispatched under the same key
            // on the mediator's dispatcher.
            dispatcher.Dispatch(ScreensEvent.WantOpenMiniGame, payload.data);
        }

        private void ViewWantBuyHandler(IEvent payload)
        {
            dispatcher.Dispatch(PurchasesEvent.WantBuy, payload.data);
        }
    }
}
