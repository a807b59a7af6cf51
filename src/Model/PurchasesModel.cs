/*
 * Exposes the player's purchase state and store prices through static methods, backed by one
 * static Purchases object and one static product array. Load replaces that object with data from
 * PlayerPrefs, and AddPurchase and AddCollectible change it in memory. Only Save writes it back.
 * The price helpers read from the product array that callers assign through AwailableProducts.
 */
using Velterel.Constants;
using UnityEngine;

namespace Velterel.Model
{
    public class PurchasesModel : IPurchasesModel
    {
        private const string PurchasesKey = "PurchasesModel_Purchases";
        /// <summary>
        /// Seeded with defaults so the static queries work before Load runs.
        /// </summary>
        private static Purchases _madePurchases = new Purchases(string.Empty);
        private static Purchase[] _availableProducts;

        /// <summary>
        /// On a super-offer day, a PremiumBundle request is served with the super-offer product's
        /// price. Returns the first matching product's price, or "no internet" when no product
        /// matches.
        /// </summary>
        public static string PurchaseProductPrice(Purchase.Type type)
        {
            if (type == Purchase.Type.PremiumBundle)
            {
                if (Config.IsSuperOfferDay)
                {
                    type = Purchase.Type.PremiumBundleSuperOffer;
                }
            }
            foreach (var purchase in _availableProducts)
            {
                if (purchase.PurchaseType == type)
                {
                    return purchase.PurchasePrice;
                }
            }
            return "no internet";
        }

        /// <summary>
        /// Each price falls back to a constant when its product is absent; with all three
        /// fallbacks, 1 - 40/50 = 0.2 gives "20%". With 3.99, 3.99 and 5.99, 5.99/7.98 is about
        /// 0.7506, so 24.94 rounds up to "25%".
        /// </summary>
        public static string PremiumPackOffValue()
        {
            float fullPrice = 40f;
            float gamesPackPrice = 30f;
            float tracePackPrice = 20f;
            foreach (var purchase in _availableProducts)
            {
                if (purchase.PurchaseType == Purchase.Type.GamesPack)
                {
                    gamesPackPrice = purchase.PurchasePriceFloat;
                }

                if (purchase.PurchaseType == Purchase.Type.TracingPack)
                {
                    tracePackPrice = purchase.PurchasePriceFloat;
                }
                if (purchase.PurchaseType == Purchase.Type.PremiumBundle)
                {
                    fullPrice = purchase.PurchasePriceFloat;
                }
            }
            return Mathf.CeilToInt((1 - fullPrice / (gamesPackPrice + tracePackPrice)) * 100).ToString() + "%";
        }
        /// <summary>
        /// A letter also counts as active when UsersModel reports it as a name letter, whatever the
        /// purchase flag says.
        /// </summary>
        public static bool IsLetterActived(string letter)
        {
            return _madePurchases.IsActiveByLetter[letter] || UsersModel.IsNameLetter(letter);
        }

        public static bool IsTraceEnabled(string letter)
        {
            return _madePurchases.IsTraceEnabledByLetter[letter];
        }

        public static bool IsCollected(string letter)
        {
            return _madePurchases.IsCollectedByLetter[letter];
        }

        public static bool IsCollectedAnimated(string letter)
        {
            return _madePurchases.IsCollectedAnimatedByLetter[letter];
        }

        /// <summary>
        /// Changes only the in-memory state; it is persisted by the next Save.
        /// </summary>
        public static void MarkCollectedAsAnimated(string letter)
        {
            _madePurchases.IsCollectedAnimatedByLetter[letter] = true;
        }

        public static bool IsAllLetterActived()
        {
            return IsAllEnabled(_madePurchases.IsActiveByLetter);
        }

        public static bool IsAllTraceEnabled()
        {
            return IsAllEnabled(_madePurchases.IsTraceEnabledByLetter);
        }

        public static bool IsAllCollected()
        {
            return IsAllEnabled(_madePurchases.IsCollectedByLetter);
        }

        /// <summary>
        /// Reads the raw active flags, so name letters that were never bought are not included.
        /// </summary>
        public static System.Collections.Generic.List<string> GetActivedButNotCollected()
        {
            var letters = new System.Collections.Generic.List<string>();
            for (int i = 0; i < Config.SpanishAlphabet.Length; i++)
            {
                var letter = Config.SpanishAlphabet[i];
                if (_madePurchases.IsActiveByLetter[letter] && !_madePurchases.IsCollectedByLetter[letter])
                {
                    letters.Add(letter);
                }
            }
            return letters;
        }

        /// <summary>
        /// Walks the alphabet and returns false at the first disabled letter.
        /// </summary>
        private static bool IsAllEnabled(System.Collections.Generic.Dictionary<string, bool> dictionary)
        {
            for (int i = 0; i < Config.SpanishAlphabet.Length; i++)
            {
                var letter = Config.SpanishAlphabet[i];
                if (!dictionary[letter])
                {
                    return false;
                }
            }

            return true;
        }

        void IPurchasesModel.Load()
        {
            var data = PlayerPrefs.GetString(PurchasesKey, string.Empty);
            _madePurchases = new Purchases(data);
        }

        void IPurchasesModel.AddPurchase(Purchase.Type purchaseType)
        {
            _madePurchases.AddPurchase(purchaseType);
        }

        /// <summary>
        /// Like MarkCollectedAsAnimated, this stays in memory until Save.
        /// </summary>
        void IPurchasesModel.AddCollectible(string letter)
        {
            _madePurchases.IsCollectedByLetter[letter] = true;
        }

        void IPurchasesModel.Save()
        {
            PlayerPrefs.SetString(PurchasesKey, _madePurchases.Serialize());
            PlayerPrefs.Save();
        }

        /// <summary>
        /// The setter supplies the array that PurchaseProductPrice and PremiumPackOffValue search.
        /// </summary>
        Purchase[] IPurchasesModel.AwailableProducts { get { return _availableProducts; } set { _availableProducts = value; } }
    }
}
