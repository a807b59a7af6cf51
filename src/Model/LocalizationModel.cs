/*
 * Holds the localized strings for each text id in eight languages and the current language. At
 * Init the JSON table is loaded first, then the language is chosen from the stored option or from
 * the device. SetCurrentLanguage also swaps the game alphabet and raises OnLanguageChange, so
 * subscribers see the new alphabet. Lookups go through GetStringFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.Norbenia.Utils;
using Velterel.Constants;
using UnityEngine;


namespace Velterel.Model
{
	public class LocalizationModel : ILocalizationModel
	{
		public static LocalizationLanguage CurrentLanguage { get; private set; }

		/// <summary>
		/// Any language not listed here, None included, falls back to "ENG".
		/// </summary>
		public static string CurrentLanguageCode
		{
			get
			{
				var code = string.Empty;

				switch (CurrentLanguage)
				{
					case LocalizationLanguage.English_US: code = "ENG";		 	break;
					case LocalizationLanguage.English_UK: code = "ENG_UK";		break;
					case LocalizationLanguage.French:     code = "FR";	        break;
					case LocalizationLanguage.German:     code = "GER";         break;
					case LocalizationLanguage.Italian:    code = "IT";          break;
					case LocalizationLanguage.Portuguese: code = "POR";         break;
					case LocalizationLanguage.Spanish:    code = "SPA"; 		    break;
					case LocalizationLanguage.SpanishLatam: code = "SPA_LAT"; 		    break;
					default: code = "ENG"; break;
				}

				return code;
			}
		}

		/// <summary>
		/// Starts as an empty delegate, so it can be invoked with no subscribers.
		/// </summary>
		public static Action OnLanguageChange = delegate {};
		
		/// <summary>
		/// Keys are text ids cut to their first 30 characters; each value maps a language to its
		/// text.
		/// </summary>
		private static Dictionary<string, Dictionary<LocalizationLanguage, string>> LocalizationsByIds = new Dictionary<string, Dictionary<LocalizationLanguage, string>>();
		
		
		public static void SetCurrentLanguage(LocalizationLanguage language)
		{
			CurrentLanguage = language;
			SetAlphabet();
			OnLanguageChange();
		}
		
		public static string GetStringFor(string localizationId)
		{
			// Uses the same 30-character cut as the loader, so a 45-character id is looked up by
			// its first 30 characters. A missing id or language returns the id unchanged, and the
			// two-character sequence \n becomes a real line break.
			var idShort = localizationId.Length < 30 ? localizationId : localizationId.Substring(0, 30);
			if (LocalizationsByIds.ContainsKey(idShort) && LocalizationsByIds[idShort].ContainsKey(CurrentLanguage))
			{
				return LocalizationsByIds[idShort][CurrentLanguage].Replace("\\n", "\n");
			}

			return localizationId;
		}
		
		void ILocalizationModel.Init(LocalizationLanguage optionsLanguage)
		{
			LoadLocalization();
			InitCurrentLanguage(optionsLanguage);
		}

		private static void SetAlphabet()
		{
            // Both Spanish variants use the Spanish alphabet, which ActivitiesSet compares against
            // by reference.
            if (CurrentLanguage == LocalizationLanguage.Spanish ||
                CurrentLanguage == LocalizationLanguage.SpanishLatam)
            {
                Config.Alphabet = Config.SpanishAlphabet;
            }
            else
            {
                Config.Alphabet = Config.UsualAlphabet;
            }
		}
		
		private void LoadLocalization()
		{
			// A localization.json file in the persistent data path takes priority over the bundled
			// resource.
			var localizationPath = Application.persistentDataPath + "/localization.json";

			string response;

			if (File.Exists(localizationPath))
			{
				var streamReader = File.OpenText(localizationPath);
				response = streamReader.ReadToEnd();
				streamReader.Close();
			}
			else
			{
				var path = CommonPathes.Localization;
				var loader = (TextAsset)Resources.Load(path);
				response = loader.ToString();
			}
			
			LoadLocalization(response);
		}

		private void LoadLocalization(string data)
		{
			TextReader reader = new StringReader(data);

			// Expects a top-level object that holds a "localization" array of entry objects.
			var localizationDictionary = Json.Deserialize(reader) as Dictionary<string, object>;
			
			var localizationList = localizationDictionary["localization"] as List<object>;

			for (var i = 0; i < localizationList.Count; i++)
			{
				var localizationObject = localizationList[i] as Dictionary<string, object>;
				
				var id = localizationObject["id"].ToString();
				id = id.Length < 30 ? id : id.Substring(0, 30);
				
				// Every entry must contain all eight language keys; the Spanish variants come from
				// sp_1 and sp_2.
				var sourceEnUS = localizationObject["en_us"].ToString();
				var sourceEnUK = localizationObject["en_uk"].ToString();
				var sourcePoPT = localizationObject["po"].ToString();
				var sourceGeDE = localizationObject["ge"].ToString();
				var sourceFr = localizationObject["fr"].ToString();
				var source1 = localizationObject["sp_1"].ToString();
				var source2 = localizationObject["sp_2"].ToString();
				var sourceIT = localizationObject["it"].ToString();

				// Uses indexer assignment, so a later entry with the same truncated id replaces
				// the earlier one.
				LocalizationsByIds[id] = new Dictionary<LocalizationLanguage, string>();
				LocalizationsByIds[id].Add(LocalizationLanguage.English_UK, 	sourceEnUK);
				LocalizationsByIds[id].Add(LocalizationLanguage.English_US, 	sourceEnUS);
				LocalizationsByIds[id].Add(LocalizationLanguage.Portuguese,  	sourcePoPT);
				LocalizationsByIds[id].Add(LocalizationLanguage.Spanish,     	source1);
				LocalizationsByIds[id].Add(LocalizationLanguage.Italian,     	sourceIT);
				LocalizationsByIds[id].Add(LocalizationLanguage.French,     	sourceFr);
				LocalizationsByIds[id].Add(LocalizationLanguage.German,     	sourceGeDE);
				LocalizationsByIds[id].Add(LocalizationLanguage.SpanishLatam,  	source2);
			}
		}

		private void InitCurrentLanguage(LocalizationLanguage optionsLanguage)
		{
			// A language stored in the options always wins over the device language.
			if (optionsLanguage != LocalizationLanguage.None)
			{
				SetCurrentLanguage(optionsLanguage);
				return;
			}
			
			// Locale es_US selects SpanishLatam and en_GB selects English_UK; device languages not
			// listed here default to English_UK.
			switch (Application.systemLanguage)
			{
				case SystemLanguage.Portuguese:
					SetCurrentLanguage(LocalizationLanguage.Portuguese);
					break;

				case SystemLanguage.Spanish:
					var currentLocaleName2 = GetCurrentLocale();
					Debug.Log("currentLocaleName - " +currentLocaleName2);
					if(currentLocaleName2 == "es_US")
					{
						SetCurrentLanguage(LocalizationLanguage.SpanishLatam);
					}
					else 
					{
						SetCurrentLanguage(LocalizationLanguage.Spanish);
					}
					break;
				
				case SystemLanguage.English:
					var currentLocaleName = GetCurrentLocale();
					Debug.Log("currentLocaleName - " +currentLocaleName);
					if(currentLocaleName == "en_GB")
					{
						SetCurrentLanguage(LocalizationLanguage.English_UK);
					}
					else 
					{
						SetCurrentLanguage(LocalizationLanguage.English_US);
					}
					break;		
					
				case SystemLanguage.Italian:
					SetCurrentLanguage(LocalizationLanguage.Italian);
					break;
					
				case SystemLanguage.French:
					SetCurrentLanguage(LocalizationLanguage.French);
					break;
					
				case SystemLanguage.German:
					SetCurrentLanguage(LocalizationLanguage.German);
					break;
					
				default:
					SetCurrentLanguage(LocalizationLanguage.English_UK);
					break;
			}
		}
		
		private string GetCurrentLocale()
		{
			string currentLocaleName = null;
			
			// Calls a static method on the Java class so that it refreshes the locale, then reads
			// the static currentLocaleName field.
			AndroidJavaClass localNotifyJClass = new AndroidJavaClass("com.cylavik.velterelpushdev.LocalNotify");
			
			if(localNotifyJClass != null)
			{
				localNotifyJClass.CallStatic("SetCurrentLocale");
				currentLocaleName = localNotifyJClass.GetStatic<string>("currentLocaleName");
			}
			
			return currentLocaleName;
		}
	}
}
