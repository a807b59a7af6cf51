/*
 * Hands the injected GamesPackView to the base mediator, which relays its buy requests.
 */
namespace Velterel.View.Popups
{
    public class GamesPackMediator : PurchasePopupMediator
    {
        [Inject]
        public GamesPackView View { get; set; }

        protected override PurchasePopupView PopupView
        {
            get { return View; }
        }
    }
}
