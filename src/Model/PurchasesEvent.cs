namespace Velterel.Model
{
    public enum PurchasesEvent
    {
        /// <summary>Data: the Purchase.Type to buy.</summary>
        WantBuy,
        RestorePurchases
    }
}
