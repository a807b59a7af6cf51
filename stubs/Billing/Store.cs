// Stand-in for the app store's in-app billing on the device. It answers as an offline store for an
// unpaid player: no product is offered or owned, a buy always fails and a restore finds nothing.
// Only a test's own call to CompletePurchase reports a product as bought.
using System;

namespace StandIn.Billing
{
    /// <summary>A product as the store lists it, with its localized price.</summary>
    public class StoreProduct
    {
        public string ID;
        public string Price;
        public float PriceValue;
    }

    public static class Store
    {
        /// <summary>Called with the product ID when a buy has been paid.</summary>
        public static Action<string> OnPurchased = delegate { };

        /// <summary>Called with the product ID when a buy did not go through.</summary>
        public static Action<string> OnPurchaseFailed = delegate { };

        /// <summary>The offered products among the given IDs: none.</summary>
        public static StoreProduct[] GetProducts(string[] ids)
        {
            return new StoreProduct[0];
        }

        public static void Buy(string id)
        {
            OnPurchaseFailed(id);
        }

        /// <summary>The IDs of the products the player owns: none.</summary>
        public static string[] Restore()
        {
            return new string[0];
        }

        /// <summary>For tests only: reports the product as bought.</summary>
        public static void CompletePurchase(string id)
        {
            OnPurchased(id);
        }
    }
}
