/*
 * Hands the injected TracingPackView to the base mediator, which relays its buy requests.
 */
namespace Velterel.View.Popups
{
    public class TracingPackMediator : PurchasePopupMediator
    {
        [Inject]
        public TracingPackView View { get; set; }

        protected override PurchasePopupView PopupView
        {
            get { return View; }
        }
    }
}
