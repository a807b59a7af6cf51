// Stand-in for Unity IAP's UnityEngine.Purchasing.MiniJsonExtensions JSON helpers (see JsonText.cs).
using System.Collections.Generic;
using StandIn.Json;

namespace UnityEngine.Purchasing
{
    public static class MiniJsonExtensions
    {
        /// <summary>The JSON object in the text, or null if the text is not an object.</summary>
        public static Dictionary<string, object> HashtableFromJson(this string json)
        {
            return JsonText.Parse(json) as Dictionary<string, object>;
        }

        /// <summary>The JSON array in the text, or null if the text is not an array.</summary>
        public static List<object> ArrayListFromJson(this string json)
        {
            return JsonText.Parse(json) as List<object>;
        }
    }
}
