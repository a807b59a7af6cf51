using System.Collections.Generic;
using System.IO;
using Com.Viperstudio.Utils;
using Velterel.Constants;

namespace Velterel.Model
{
    /// <summary>
    /// Tracks four per-letter flags (active, trace-enabled, collected, collected-animated), each in
    /// a dictionary keyed by every letter of Config.SpanishAlphabet. A new instance is either
    /// seeded with defaults or rebuilt from JSON that Serialize produced. Purchases switch whole
    /// flag sets on for every letter.
    /// </summary>
    public class Purchases
    {
        private const int ActiveDefaultCount = 4;
        private const int TraceDefaultCount = 4;
        private const int CollectedDefaultCount = 0;
        private const string IsActiveByLetterKey = "isActiveByLetter";
        private const string IsTraceEnabledByLetterKey = "isTraceEnabledByLetter";
        private const string IsCollectedByLetterKey = "isCollectedByLetter";
        private const string IsCollectedAnimatedByLetterKey = "isCollectedAnimatedByLetter";

        /// <summary>
        /// A null or empty string means no saved data, so the defaults are used.
        /// </summary>
        public Purchases(string data)
        {
            if (string.IsNullOrEmpty(data))
            {
                InitDeafult();
            }
            else
            {
                ParseFrom(data);
            }
        }

        public Dictionary<string, bool> IsActiveByLetter { get; private set; }
        public Dictionary<string, bool> IsTraceEnabledByLetter { get; private set; }
        public Dictionary<string, bool> IsCollectedByLetter { get; private set; }
        public Dictionary<string, bool> IsCollectedAnimatedByLetter { get; private set; }

        /// <summary>
        /// GamesPack and TracingPack each unlock one set, and they grant all collectibles only if
        /// the other set is already fully enabled. That check goes through PurchasesModel's static
        /// state. Both bundle types unlock all three sets.
        /// </summary>
        public void AddPurchase(Purchase.Type purchaseType)
        {
            switch (purchaseType)
            {
                case Purchase.Type.GamesPack:
                    EnableAll(IsActiveByLetter);
                    if (PurchasesModel.IsAllTraceEnabled())
                    {
                        EnableAll(IsCollectedByLetter);
                    }
                    break;

                case Purchase.Type.TracingPack:
                    EnableAll(IsTraceEnabledByLetter);
                    if (PurchasesModel.IsAllLetterActived())
                    {
                        EnableAll(IsCollectedByLetter);
                    }
                    break;
                case Purchase.Type.PremiumBundleSuperOffer:
                    EnableAll(IsActiveByLetter);
                    EnableAll(IsTraceEnabledByLetter);
                    EnableAll(IsCollectedByLetter);
                    break;
                case Purchase.Type.PremiumBundle:
                    EnableAll(IsActiveByLetter);
                    EnableAll(IsTraceEnabledByLetter);
                    EnableAll(IsCollectedByLetter);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Produces a JSON object with one nested object per flag set; ParseFrom reads this shape
        /// back.
        /// </summary>
        public string Serialize()
        {
            var data = new Dictionary<string, object>();

            data.Add(IsActiveByLetterKey, IsActiveByLetter);
            data.Add(IsTraceEnabledByLetterKey, IsTraceEnabledByLetter);
            data.Add(IsCollectedByLetterKey, IsCollectedByLetter);
            data.Add(IsCollectedAnimatedByLetterKey, IsCollectedAnimatedByLetter);

            return Json.Serialize(data);
        }

        /// <summary>
        /// With a default count of 4, letters at indexes 0 to 3 start active and traceable. Because
        /// i &lt; 0 is never true, no letter starts collected, and none starts animated.
        /// </summary>
        private void InitDeafult()
        {
            CreateDictionaries();

            for (int i = 0; i < Config.SpanishAlphabet.Length; i++)
            {
                var letter = Config.SpanishAlphabet[i];
                IsActiveByLetter.Add(letter, i < ActiveDefaultCount);
                IsTraceEnabledByLetter.Add(letter, i < TraceDefaultCount);
                IsCollectedByLetter.Add(letter, i < CollectedDefaultCount);
                IsCollectedAnimatedByLetter.Add(letter, false);
            }
        }

        /// <summary>
        /// Expects all four keys and an entry for every alphabet letter. A missing key throws from
        /// the indexer, and a null parse result throws on the first lookup.
        /// </summary>
        private void ParseFrom(string data)
        {
            TextReader reader = new StringReader(data);
            var parsedData = Json.Deserialize(reader) as Dictionary<string, object>;

            var isActive = parsedData[IsActiveByLetterKey] as Dictionary<string, object>;
            var isTraceEnabled = parsedData[IsTraceEnabledByLetterKey] as Dictionary<string, object>;
            var isCollected = parsedData[IsCollectedByLetterKey] as Dictionary<string, object>;
            var isCollectedAnimated = parsedData[IsCollectedAnimatedByLetterKey] as Dictionary<string, object>;

            CreateDictionaries();

            for (int i = 0; i < Config.SpanishAlphabet.Length; i++)
            {
                var letter = Config.SpanishAlphabet[i];
                Parse(letter, isActive, IsActiveByLetter);
                Parse(letter, isTraceEnabled, IsTraceEnabledByLetter);
                Parse(letter, isCollected, IsCollectedByLetter);
                Parse(letter, isCollectedAnimated, IsCollectedAnimatedByLetter);
            }
        }

        private void CreateDictionaries()
        {
            IsActiveByLetter = new Dictionary<string, bool>();
            IsTraceEnabledByLetter = new Dictionary<string, bool>();
            IsCollectedByLetter = new Dictionary<string, bool>();
            IsCollectedAnimatedByLetter = new Dictionary<string, bool>();
        }

        /// <summary>
        /// Values round-trip as text, so a stored true reads back through ToString as "True", which
        /// bool.Parse accepts.
        /// </summary>
        private void Parse(string letter, Dictionary<string, object> from, Dictionary<string, bool> to)
        {
            var enabled = bool.Parse(from[letter].ToString());
            to.Add(letter, enabled);
        }

        /// <summary>
        /// Uses the indexer, not Add, so letters that already exist are overwritten to true.
        /// </summary>
        private void EnableAll(Dictionary<string, bool> dictionary)
        {
            for (int i = 0; i < Config.SpanishAlphabet.Length; i++)
            {
                var letter = Config.SpanishAlphabet[i];
                dictionary[letter] = true;
            }
        }
    }
}
