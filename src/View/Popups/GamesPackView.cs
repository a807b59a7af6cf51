using Velterel.Model;

namespace Velterel.View.Popups
{
    /// <summary>
    /// The games pack offer (prefab PopupType.BuyConfirmation), opened by Play on a locked
    /// letter.
    /// </summary>
    public class GamesPackView : PurchasePopupView
    {
        protected override void SetPurchases()
        {
            _purchaseType = Purchase.Type.GamesPack;
        }
    }
}
