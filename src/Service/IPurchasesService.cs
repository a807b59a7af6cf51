/*
 * PurchasesService implements it; Init must run first, because TryBuyPurchase indexes the product
 * IDs that Init loads.
 */
using Velterel.Model;

namespace Velterel.Service
{
    public interface IPurchasesService
    {
        void Init();
        void TryBuyPurchase(Purchase.Type purchaseType);
        void RestorePurchases();
    }
}
