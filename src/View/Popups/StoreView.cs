using Velterel.Model;

namespace Velterel.View.Popups
{
    /// <summary>
    /// The store popup (PopupType.Store), opened from the lock screen and from options; it
    /// offers the premium bundle, which unlocks games, tracing and collectibles at once.
    /// </summary>
    public class StoreView : PurchasePopupView
    {
        protected override void SetPurchases()
        {
            _purchaseType = Purchase.Type.PremiumBundle;
        }
    }
}
