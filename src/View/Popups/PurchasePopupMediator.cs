using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Velterel.Model;

namespace Velterel.View.Popups
{
    /// <summary>
    /// Relays a purchase popup's buy request, sent only after its parental gate passed, to the
    /// application-wide dispatcher.
    /// </summary>
    public abstract class PurchasePopupMediator : EventMediator
    {
        protected abstract PurchasePopupView PopupView { get; }

        public override void OnRegister()
        {
            PopupView.dispatcher.AddListener(PurchasesEvent.WantBuy, ViewWantBuyHandler);
        }

        public override void OnRemove()
        {
            PopupView.dispatcher.RemoveListener(PurchasesEvent.WantBuy, ViewWantBuyHandler);
        }

        private void ViewWantBuyHandler(IEvent payload)
        {
            dispatcher.Dispatch(PurchasesEvent.WantBuy, payload.data);
        }
    }
}
