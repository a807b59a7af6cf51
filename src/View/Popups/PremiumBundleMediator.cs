/*
 * Hands the injected PremiumBundleView to the base mediator, which relays its buy requests.
 */
namespace Velterel.View.Popups
{
    public class PremiumBundleMediator : PurchasePopupMediator
    {
        [Inject]
        public PremiumBundleView View { get; set; }

        protected override PurchasePopupView PopupView
        {
            get { return View; }
        }
    }
}
