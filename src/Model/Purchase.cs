/*
 * Describes one store product: its fixed type and id, plus a display price and a numeric price
 * that can be set later.
 */
namespace Velterel.Model
{
    public class Purchase
    {
        /// <summary>
        /// Type and id can only be set here. The two price fields stay unset until a caller assigns
        /// them.
        /// </summary>
        public Purchase(Type purchaseType, string id)
        {
            PurchaseType = purchaseType;
            PurchaseID = id;
        }
        public enum Type
        {
            GamesPack,
            TracingPack,
            PremiumBundle,
            PremiumBundleSuperOffer
        }

        public Type PurchaseType { get; private set; }
        public string PurchaseID { get; private set; }
        public string PurchasePrice { get; set; }
        public float PurchasePriceFloat { get; set; }
    }
}
