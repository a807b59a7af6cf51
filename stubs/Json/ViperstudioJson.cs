// Stand-in for the MiniJSON helper Com.Viperstudio.Utils.Json (see JsonText.cs).
using System.IO;
using StandIn.Json;

namespace Com.Viperstudio.Utils
{
    public static class Json
    {
        /// <summary>Reads the whole text: Dictionary&lt;string, object&gt;, List&lt;object&gt;, long/double, string, bool or null.</summary>
        public static object Deserialize(TextReader reader)
        {
            return JsonText.Parse(reader.ReadToEnd());
        }

        public static string Serialize(object obj)
        {
            return JsonText.Write(obj);
        }
    }
}
