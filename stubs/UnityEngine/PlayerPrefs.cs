// Stand-in for UnityEngine.PlayerPrefs: a key/value store kept in the file PlayerPrefs.json in
// UnityEngine.StandIn.Engine.DataFolder, written on every change so a later start sees it.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private const string FileName = "PlayerPrefs.json";

		/// <summary>Key to [kind ("int", "float" or "string"), invariant text of the value].</summary>
		private static Dictionary<string, string[]> s_values;

		private static string FilePath
		{
			get { return Path.Combine(Engine.DataFolder, FileName); }
		}

		private static Dictionary<string, string[]> Values
		{
			get
			{
				if (s_values == null)
				{
					s_values = new Dictionary<string, string[]>();
					if (File.Exists(FilePath))
					{
						try
						{
							s_values = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)) ?? s_values;
						}
						catch (JsonException)
						{
						}
					}
				}
				return s_values;
			}
		}

		internal static void Unload()
		{
			s_values = null;
		}

		private static void Set(string key, string kind, string value)
		{
			// The engine keeps changes in memory until Save or quit, while here each set goes to
			// disk at once.
			Values[key] = new[] { kind, value };
			Save();
		}

		private static string Get(string key, string kind)
		{
			return Values.TryGetValue(key, out string[] entry) && entry.Length == 2 && entry[0] == kind ? entry[1] : null;
		}

		public static void SetInt(string key, int value)
		{
			Set(key, "int", value.ToString(CultureInfo.InvariantCulture));
		}

		public static int GetInt(string key, int defaultValue)
		{
			string text = Get(key, "int");
			return text == null ? defaultValue : int.Parse(text, CultureInfo.InvariantCulture);
		}

		public static int GetInt(string key)
		{
			return GetInt(key, 0);
		}

		public static void SetFloat(string key, float value)
		{
			Set(key, "float", value.ToString("R", CultureInfo.InvariantCulture));
		}

		public static float GetFloat(string key, float defaultValue)
		{
			string text = Get(key, "float");
			return text == null ? defaultValue : float.Parse(text, CultureInfo.InvariantCulture);
		}

		public static void SetString(string key, string value)
		{
			Set(key, "string", value ?? "");
		}

		public static string GetString(string key, string defaultValue)
		{
			return Get(key, "string") ?? defaultValue;
		}

		public static string GetString(string key)
		{
			return GetString(key, "");
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		public static void Save()
		{
			if (s_values == null)
				return;
			Directory.CreateDirectory(Engine.DataFolder);
			File.WriteAllText(FilePath, JsonSerializer.Serialize(s_values));
		}
	}
}
