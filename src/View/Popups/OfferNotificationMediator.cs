/*
 * Hands the injected OfferNotificationView to the base mediator, which relays its buy requests.
 */
namespace Velterel.View.Popups
{
    public class OfferNotificationMediator : PurchasePopupMediator
    {
        [Inject]
        public OfferNotificationView View { get; set; }

        protected override PurchasePopupView PopupView
        {
            get { return View; }
        }
    }
}
