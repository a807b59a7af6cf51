/*
 * Keeps the local-notification schedule, counters and a remote-style string config in PlayerPrefs,
 * and hands that data to the notification code. Load must run first: it reads the scalar counters
 * and flags, rebuilds the list of active notifications from JSON, then fills notificationsConfig
 * from stored JSON or built-in defaults. That config also feeds shop prices and featured-app links
 * into Config. Callers then ask for fire dates, launch thresholds or raw strings, and add or
 * remove active notifications. Save writes everything back in one pass.
 */
using UnityEngine;
using Velterel.Constants;
using System.Collections.Generic;
using System;
using Velterel.CrossPromo;
using Velterel.Service;
using UnityEngine.Purchasing;
using Com.Viperstudio.Utils;

namespace Velterel.Model
{
    public class LocalNotificationsModel : ILocalNotificationsModel
    {
        public int InstallDate { get; set; }
        public int LastRateUsShownDay { get; set; }

        public int AppEnteredTimes { get; set; }
        public int FirstOfferFireDay { get; set; }
        public int SecondOfferFireDay { get; set; }


        public bool AppWasRated { get; set; }

        public bool AreNotificationsActive { get; set; }
        /// <summary>
        /// True while notifications are on and MarkOfferNotificationsAsSent has not yet been
        /// called; Save persists the sent flag, so once it is set this stays false across launches.
        /// </summary>
        public bool NeedToSetOfferNotifications 
        {
            get { return AreNotificationsActive && !offerNotificationsWereSent; }
        }

        /// <summary>
        /// Maps notification or setting names to strings: day offsets, weekday numbers, links and
        /// delimited lists. Every value is parsed on demand.
        /// </summary>
        private Dictionary<string, string> notificationsConfig;
        /// <summary>
        /// Built by Load and changed only through Add, Remove and RemoveAllNotifications; Save
        /// serializes it by calling ToString on each entry.
        /// </summary>
        private List<LocalNotificationImplementation> activeNotifications;

        private bool offerNotificationsWereSent;

        public const string CrossAppOffering = "CrossAppOffering";
        public const string UpgradeOffer = "UpgradeOffer";
        public const string CrossAppLinkAndroid = "CrossAppLinkAndroid";
        public const string CrossAppLinkIOS = "CrossAppLinkIOS";
        public const string ShopOfferKey = "ShopOfferKey";
        public const string ShopPricesKey = "ShopPricesKey";
        public const string FeaturedAppsAndroidKey = "FeaturedAppsAndroidKey";
        public const string FeaturedAppsIOSKey = "FeaturedAppsIOSKey";
        
        public const string RateUs = "RateUs";
        public const string FirstRetensionMessage = "FirstRetensionMessage";
        public const string SecondRetensionMessage = "SecondRetensionMessage";
        public const string ThirdRetensionMessage = "ThirdRetensionMessage";
        public const string FirstRetensionMessageKey = "It's a great day to learn a new letter!";
        public const string SecondRetensionMessageKey = "Don't forget to practice with us today!";
        public const string ThirdRetensionMessageKey = "Beep beep! Time to keep learning";

        public const string FirstOffer = "UpgradeOffering";
        public const string SecondOffer = "SuperUpgradeOffering";
        public const string FirstOfferKey = "We have a 30% discount for a limited time only. Hurry!";
        public const string SecondOfferKey = "Final notice: 30% discount today only!";

        private const string AppWasRatedKey = "app_was_rated";

        private const string GeneralNotificationsActivity = "are_notifications_active";
        private const string OfferNotificationsStatusKey = "offer_notifications";
        private const string ActiveNotificationsKey = "active_notifications";
        public const string NotificationsDatesConfigKey = "notifications_dates_config";
        private const string AppEnteredTimesKey = "app_entered_times";
        private const string FirstOfferFireDayKey = "first_offer_fire_day";
        private const string SecondOfferFireDayKey = "second_offer_fire_day";
        private const string InstallDateKey = "abc_toyland_install_day";
        private const string LastRateUsShownDayKey = "last_rate_us_shown_day_key";

        /// <summary>
        /// Missing keys fall back to their defaults: notifications on, fire days -1, install date
        /// today's day of year. Config must be loaded before SetPurchasesPrices and
        /// SetFeaturedAppsLinks, because both read notificationsConfig.
        /// </summary>
        void ILocalNotificationsModel.Load()
        {
            AppWasRated = PlayerPrefs.GetInt(AppWasRatedKey, 0) == 1;
            AreNotificationsActive = PlayerPrefs.GetInt(GeneralNotificationsActivity, 1) == 1;
            offerNotificationsWereSent = PlayerPrefs.GetInt(OfferNotificationsStatusKey, 0) == 1;
            AppEnteredTimes = PlayerPrefs.GetInt(AppEnteredTimesKey, 0);
            FirstOfferFireDay = PlayerPrefs.GetInt(FirstOfferFireDayKey, -1);
            SecondOfferFireDay = PlayerPrefs.GetInt(SecondOfferFireDayKey, -1);
            InstallDate = PlayerPrefs.GetInt(InstallDateKey, DateTime.Now.DayOfYear);
            LastRateUsShownDay = PlayerPrefs.GetInt(LastRateUsShownDayKey, 0);

            LoadActiveNotificationsData();

            LoadNotificationsConfig();
            SetPurchasesPrices();
            SetFeaturedAppsLinks();
        }

        void ILocalNotificationsModel.AddActiveNotification(LocalNotificationImplementation notification)
        {
            activeNotifications.Add(notification);
        }

        /// <summary>
        /// Matches by reference, because the object casts bypass any overloaded ==, and removes
        /// only the first match.
        /// </summary>
        void ILocalNotificationsModel.RemoveNotification(LocalNotificationImplementation notification)
        {
            for (int i = 0; i < activeNotifications.Count; i++)
            {
                if ((object)activeNotifications[i] == (object)notification)
                {
                    activeNotifications.RemoveAt(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Each stored entry is a string split on '_'. Its first two parts go to the
        /// LocalNotificationImplementation constructor. An empty key or a null parse result leaves
        /// the list empty.
        /// </summary>
        private void LoadActiveNotificationsData()
        {
            activeNotifications = new List<LocalNotificationImplementation>();
            List<object> notifications = new List<object>();
            string json = PlayerPrefs.GetString(ActiveNotificationsKey, string.Empty);
            if (json != string.Empty)
            {
                notifications = MiniJsonExtensions.ArrayListFromJson(json);
            }

            if (notifications == null) { return; }

            for (int i = 0; i < notifications.Count; i++)
            {
                string[] splitResult = notifications[i].ToString().Split('_');
                activeNotifications.Add(new LocalNotificationImplementation(splitResult[0], splitResult[1]));
            }
        }

        /// <summary>
        /// Returns the first entry whose Description equals the given type, or null when none does.
        /// </summary>
        LocalNotificationImplementation ILocalNotificationsModel.GetActiveNotification(string notificationType)
        {
            LocalNotificationImplementation notification = null;
            for (int i = 0; i < activeNotifications.Count; i++)
            {
                if (activeNotifications[i].Description == notificationType)
                {
                    return activeNotifications[i];
                }
            }

            return notification;
        }

        /// <summary>
        /// A non-empty stored dictionary replaces the defaults completely, so keys missing from it
        /// stay missing. An unparsable or empty store falls through to the defaults below.
        /// </summary>
        private void LoadNotificationsConfig()
        {
            notificationsConfig = new Dictionary<string, string>();
            string notificationsDatesConfigString = PlayerPrefs.GetString(NotificationsDatesConfigKey, string.Empty); //notificationsDatesConfigString contains dict with notification names and notification fire dates
            if (notificationsDatesConfigString != string.Empty)
            {
                Dictionary<string, object> storedDates = MiniJsonExtensions.HashtableFromJson(notificationsDatesConfigString);
                if (storedDates != null && storedDates.Count > 0)
                {
                    foreach (KeyValuePair<string, object> key in storedDates)
                    {
                        notificationsConfig[key.Key] = key.Value.ToString();
                    }
                    return;
                }
            }
            //if json is null then set notificationsDatesConfig to default value 
            notificationsConfig[FirstRetensionMessage] = "2";
            notificationsConfig[SecondRetensionMessage] = "4";
            notificationsConfig[ThirdRetensionMessage] = "5";
            notificationsConfig[FirstOffer] = "3";
            notificationsConfig[SecondOffer] = "6";
            notificationsConfig[CrossAppOffering] = "8";
            notificationsConfig[UpgradeOffer] = "5";
            notificationsConfig[RateUs] = "1";
            notificationsConfig[CrossAppLinkAndroid] = "https://play.google.com/store/apps/details?id=com.example.appone";
            notificationsConfig[CrossAppLinkIOS] = "https://itunes.apple.com/app/app-one/id1000000001?mt=8";
            notificationsConfig[ShopOfferKey] = "unlock_all_games,unlock_tracing_activity,unlock_all_collectibles,unlock_premium_pack_superoffer";
            notificationsConfig[ShopPricesKey] = "$3,99.$3,99.$5,99.$3,99";
            notificationsConfig[FeaturedAppsAndroidKey] = "https://play.google.com/store/apps/details?id=com.example.appone|https://play.google.com/store/apps/details?id=com.example.apptwo|https://play.google.com/store/apps/details?id=com.example.appthree";
            notificationsConfig[FeaturedAppsIOSKey] = "https://itunes.apple.com/ru/app/app-four/id1000000004|https://itunes.apple.com/app/app-one/id1000000001?mt=8|https://itunes.apple.com/app/app-two/id1000000002?mt=8";
        }

        /// <summary>
        /// The two offer keys are scheduled by weekday; every other key is scheduled by a day
        /// offset. As a side effect, this sets FirstOfferFireDay and SecondOfferFireDay, which Save
        /// then persists.
        /// </summary>
        DateTime ILocalNotificationsModel.GetNotificationDate(string notificationKey)
        {
            if (notificationKey == FirstOffer || notificationKey == SecondOffer)
            {
                // DayOfWeek counts Sunday as 0 through Saturday as 6. The defaults 3 and 6
                // therefore name Wednesday and Saturday.
                int todayIntDay = ConvertDayToInt(DateTime.Now.DayOfWeek);
                int firstOfferDay = Convert.ToInt32(notificationsConfig[FirstOffer]);
                int secondOfferDay = Convert.ToInt32(notificationsConfig[SecondOffer]);

                DateTime[] offerFireDates = new DateTime[2];

                // The two conditions are exact complements, so exactly one branch runs. With the
                // defaults and today Thursday (4), 4 is at least 3 and less than 6, so slot 0 gets
                // the Saturday date and slot 1 the Wednesday date. The slots are swapped so that
                // slot 0 is the weekday reached first.
                if (todayIntDay >= firstOfferDay && todayIntDay < secondOfferDay)
                {
                    offerFireDates[0] = DateUtil.FutureDay(ConvertIntToDay(secondOfferDay), 11);
                    offerFireDates[1] = DateUtil.FutureDay(ConvertIntToDay(firstOfferDay), 19);
                }
                else if (todayIntDay >= secondOfferDay || todayIntDay < firstOfferDay)
                {
                    offerFireDates[0] = DateUtil.FutureDay(ConvertIntToDay(firstOfferDay), 19);
                    offerFireDates[1] = DateUtil.FutureDay(ConvertIntToDay(secondOfferDay), 11);
                }
                FirstOfferFireDay = offerFireDates[0].DayOfYear;
                SecondOfferFireDay = offerFireDates[1].DayOfYear;

                if (notificationKey == FirstOffer)
                {
                    return offerFireDates[0];
                }
                else if (notificationKey == SecondOffer)
                {
                    return offerFireDates[1];
                }
            }

            // For example, RateUs "1" gives tomorrow at 19:00:00. A key missing from the config
            // makes the dictionary indexer throw KeyNotFoundException.
            int days = Convert.ToInt32(notificationsConfig[notificationKey]);
            DateTime notificationFireDate = DateTime.Now.AddDays(days);
            notificationFireDate = new DateTime(notificationFireDate.Year,
                notificationFireDate.Month,
                notificationFireDate.Day, 19, 0 , 0);

            return notificationFireDate;
        }

        /// <summary>
        /// Reads the same config values as whole numbers; for example, RateUs "1" returns 1.
        /// </summary>
        int ILocalNotificationsModel.GetRequiredLaunchesNumber(string notificationKey)
        {
            return Convert.ToInt32(notificationsConfig[notificationKey]);
        }

        private int ConvertDayToInt(DayOfWeek day)
        {
            int intDay = (int)day;
            return intDay;
        }

        private DayOfWeek ConvertIntToDay(int dayNumber)
        {
            DayOfWeek dayOfWeek = (DayOfWeek)dayNumber;
            return dayOfWeek;
        }

        void ILocalNotificationsModel.MarkOfferNotificationsAsSent()
        {
            offerNotificationsWereSent = true;
        }

        void ILocalNotificationsModel.RemoveAllNotifications()
        {
            activeNotifications.Clear();            
        }

        /// <summary>
        /// The install day is rewritten only when AppEnteredTimes is exactly 1.
        /// </summary>
        void ILocalNotificationsModel.Save()
        {
            List<string> notifications = new List<string>();

            foreach (LocalNotificationImplementation notification in activeNotifications)
            {
                notifications.Add(notification.ToString());
            }

            if (this.AppEnteredTimes == 1)
            {
                PlayerPrefs.SetInt(InstallDateKey, DateTime.Now.DayOfYear);
            }

            PlayerPrefs.SetInt(LastRateUsShownDayKey, LastRateUsShownDay); 
            PlayerPrefs.SetInt(AppEnteredTimesKey, AppEnteredTimes);
            PlayerPrefs.SetInt(FirstOfferFireDayKey, FirstOfferFireDay);
            PlayerPrefs.SetInt(SecondOfferFireDayKey, SecondOfferFireDay);
            PlayerPrefs.SetInt(AppWasRatedKey, AppWasRated? 1 : 0);
            PlayerPrefs.SetInt(GeneralNotificationsActivity, AreNotificationsActive ? 1 : 0);
            PlayerPrefs.SetInt(OfferNotificationsStatusKey, offerNotificationsWereSent ? 1 : 0);
            PlayerPrefs.SetString(ActiveNotificationsKey, Json.Serialize(notifications));

            // The config JSON is written only while the stored version is 0 or absent, so it is
            // not overwritten once a version has been stored.
            float notifConfigVersion = PlayerPrefs.GetFloat("notifications_version", 0.0f); //load notifConfigVersion
            if (notifConfigVersion == 0.0f)//if it is 0 - need to set default config
            {
                PlayerPrefs.SetString(NotificationsDatesConfigKey, Json.Serialize(notificationsConfig));
            }
            PlayerPrefs.Save();
        }

        /// <summary>
        /// With the default "$3,99.$3,99.$5,99.$3,99", splitting on '.' yields four price strings.
        /// The comma is kept inside each string.
        /// </summary>
        private void SetPurchasesPrices()
        {
            if(notificationsConfig.ContainsKey(ShopPricesKey))
            Config.PurchasesPrices = notificationsConfig[ShopPricesKey].Split('.');
        }

        /// <summary>
        /// Only the Android list is pushed to Config here. The iOS list can still be read through
        /// GetLoadedStringData.
        /// </summary>
        private void SetFeaturedAppsLinks()
        {
            if (notificationsConfig.ContainsKey(FeaturedAppsAndroidKey))
                Config.FeaturedApps = notificationsConfig[FeaturedAppsAndroidKey].Split('|');
        }

        /// <summary>
        /// Returns string.Empty for an unknown key instead of throwing.
        /// </summary>
        string ILocalNotificationsModel.GetLoadedStringData(string key)
        {
            if (notificationsConfig.ContainsKey(key))
            {
                return notificationsConfig[key].ToString();
            }

            return string.Empty;
        }
    }
}
