/*
 * Holds language, music, sound and purchase switches in one static Options instance, and loads and
 * saves them through PlayerPrefs. The static getters and GetOptionsInstance all expose that same
 * object, so changes made through it are visible everywhere and are written by the next Save. Load
 * and Save both also report the selected language code to the cross-promo and notification
 * services.
 */
using Velterel.CrossPromo;
using Velterel.Notifications;
using UnityEngine;

namespace Velterel.Model
{
    public class OptionsModel : IOptionsModel
    {
        private const string LanguageKey = "language";
        private const string MusicKey = "music";
        private const string SoundKey = "sound";
        private const string PurchasesKey = "OptionsModel_Purchases";

        /// <summary>
        /// Shared across every OptionsModel; it has default values until Load runs.
        /// </summary>
        private static Options OptionsInstance = new Options();

        public static LocalizationLanguage LocalizationLanguage { get { return OptionsInstance.LocalizationLanguage; } }
        public static bool MusicEnabled { get { return OptionsInstance.MusicEnabled; } }
        public static bool SoundEnabled { get { return OptionsInstance.SoundEnabled; } }
        public static bool PurchasesEnabled { get { return OptionsInstance.PurchasesEnabled; } }

        void IOptionsModel.Load()
        {
            // A missing key gives language 0; music, sound and purchases default to on. The enum
            // value also indexes LocalizationIso.Codes to get the reported code.
            OptionsInstance.LocalizationLanguage = (LocalizationLanguage)PlayerPrefs.GetInt(LanguageKey, 0);
            OptionsInstance.MusicEnabled = PlayerPrefs.GetInt(MusicKey, 1) == 1;
            OptionsInstance.SoundEnabled = PlayerPrefs.GetInt(SoundKey, 1) == 1;
            OptionsInstance.PurchasesEnabled = PlayerPrefs.GetInt(PurchasesKey, 1) == 1;
            var language = LocalizationIso.Codes[(int)OptionsInstance.LocalizationLanguage];

            CrossPromoManager.Instance.SetUserProperty("selected_lang", language);
            NotificationManager.SendUserTag("selected_lang", language);
        }

        void IOptionsModel.Save()
        {
            PlayerPrefs.SetInt(LanguageKey, (int)OptionsInstance.LocalizationLanguage);
            PlayerPrefs.SetInt(MusicKey, (OptionsInstance.MusicEnabled) ? 1 : 0);
            PlayerPrefs.SetInt(SoundKey, (OptionsInstance.SoundEnabled) ? 1 : 0);
            PlayerPrefs.SetInt(PurchasesKey, (OptionsInstance.PurchasesEnabled) ? 1 : 0);
            PlayerPrefs.Save();

            // The language is reported again after saving, so the services follow any change made
            // since Load.
            var language = LocalizationIso.Codes[(int)OptionsInstance.LocalizationLanguage];
            CrossPromoManager.Instance.SetUserProperty("selected_lang", language);
            NotificationManager.SendUserTag("selected_lang", language);
        }

        /// <summary>
        /// Returns the shared instance itself, not a copy.
        /// </summary>
        Options IOptionsModel.GetOptionsInstance()
        {
            return OptionsInstance;
        }

    }

    public class Options
    {
        public LocalizationLanguage LocalizationLanguage { get; set; }
        public bool MusicEnabled { get; set; }
        public bool SoundEnabled { get; set; }
        public bool PurchasesEnabled { get; set; }
    }
}
