// Stand-in for the MiniJSON reader/writer shared by the JSON helpers the game calls
// (Com.Norbenia.Utils.Json, Com.Viperstudio.Utils.Json, UnityEngine.Purchasing.MiniJsonExtensions).
// Hands on to System.Text.Json; values come back as Dictionary<string, object>, List<object>,
// long/double, string, bool or null, and are written with invariant culture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace StandIn.Json
{
    /// <summary>
    /// Parse walks the parsed document recursively, turning each number into a long when it fits
    /// Int64 and a double otherwise. Write recurses the other way, and the order of its type tests
    /// matters: a string and a dictionary are both IEnumerable, so they are caught before the
    /// general array case. Floats and doubles use round-trip format, and anything unmatched is
    /// written as the quoted text of its ToString. JsonSerializer escapes the strings, with relaxed
    /// escaping.
    /// </summary>
    internal static class JsonText
    {
        private static readonly JsonSerializerOptions _writeOptions = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        /// <summary>Parses JSON text; null for empty or malformed text.</summary>
        public static object Parse(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            try
            {
                using (JsonDocument document = JsonDocument.Parse(text))
                {
                    return ToValue(document.RootElement);
                }
            }
            catch (JsonException)
            {
                return null;
            }
        }

        private static object ToValue(JsonElement element)
        {
            switch (element.ValueKind)
            {
                case JsonValueKind.Object:
                    var dictionary = new Dictionary<string, object>();
                    foreach (JsonProperty property in element.EnumerateObject())
                    {
                        dictionary[property.Name] = ToValue(property.Value);
                    }
                    return dictionary;
                case JsonValueKind.Array:
                    var list = new List<object>();
                    foreach (JsonElement item in element.EnumerateArray())
                    {
                        list.Add(ToValue(item));
                    }
                    return list;
                case JsonValueKind.String:
                    return element.GetString();
                case JsonValueKind.Number:
                    long integer;
                    if (element.TryGetInt64(out integer))
                    {
                        return integer;
                    }
                    return element.GetDouble();
                case JsonValueKind.True:
                    return true;
                case JsonValueKind.False:
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>Writes dictionaries, lists/arrays, numbers, strings, bools and null as JSON text.</summary>
        public static string Write(object value)
        {
            var builder = new StringBuilder();
            WriteValue(builder, value);
            return builder.ToString();
        }

        private static void WriteValue(StringBuilder builder, object value)
        {
            if (value == null)
            {
                builder.Append("null");
            }
            else if (value is string || value is char || value is Enum)
            {
                WriteString(builder, value.ToString());
            }
            else if (value is bool)
            {
                builder.Append((bool)value ? "true" : "false");
            }
            else if (value is float)
            {
                builder.Append(((float)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                builder.Append(((double)value).ToString("R", CultureInfo.InvariantCulture));
            }
            else if (value is IConvertible && value.GetType().IsPrimitive || value is decimal)
            {
                builder.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                builder.Append('{');
                bool first = true;
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    WriteString(builder, entry.Key.ToString());
                    builder.Append(':');
                    WriteValue(builder, entry.Value);
                }
                builder.Append('}');
            }
            else if (value is IEnumerable)
            {
                builder.Append('[');
                bool first = true;
                foreach (object item in (IEnumerable)value)
                {
                    if (!first)
                    {
                        builder.Append(',');
                    }
                    first = false;
                    WriteValue(builder, item);
                }
                builder.Append(']');
            }
            else
            {
                WriteString(builder, value.ToString());
            }
        }

        private static void WriteString(StringBuilder builder, string text)
        {
            builder.Append(JsonSerializer.Serialize(text, _writeOptions));
        }
    }
}
