/*
 * Hands the injected StoreView to the base mediator, which relays its buy requests.
 */
namespace Velterel.View.Popups
{
    public class StoreMediator : PurchasePopupMediator
    {
        [Inject]
        public StoreView View { get; set; }

        protected override PurchasePopupView PopupView
        {
            get { return View; }
        }
    }
}
