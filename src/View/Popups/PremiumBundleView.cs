using Velterel.Model;

namespace Velterel.View.Popups
{
    /// <summary>
    /// The premium bundle offer (prefab PopupType.StarsPurchase), opened by a locked letter in
    /// the main menu.
    /// </summary>
    public class PremiumBundleView : PurchasePopupView
    {
        protected override void SetPurchases()
        {
            _purchaseType = Purchase.Type.PremiumBundle;
        }
    }
}
