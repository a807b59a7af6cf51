using Velterel.Model;

namespace Velterel.View.Popups
{
    /// <summary>
    /// The tracing pack offer (prefab PopupType.BuyTraceConfirmation), opened by Draw on a
    /// letter that cannot be traced yet.
    /// </summary>
    public class TracingPackView : PurchasePopupView
    {
        protected override void SetPurchases()
        {
            _purchaseType = Purchase.Type.TracingPack;
        }
    }
}
