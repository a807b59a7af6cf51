/*
 * Declares access to stored notification data, launch counts and rating flags. PurchasesService
 * reads its product ID list through GetLoadedStringData with ShopOfferKey and splits the result on
 * commas, so that value must hold the IDs in Purchase.Type order.
 */
using System;
using Velterel.Service;

namespace Velterel.Model
{
    public interface ILocalNotificationsModel
    {
        void Load();
        void AddActiveNotification(LocalNotificationImplementation notification);
        void RemoveNotification(LocalNotificationImplementation notification);
        LocalNotificationImplementation GetActiveNotification(string notificationType);
        DateTime GetNotificationDate(string notificationKey);
        int GetRequiredLaunchesNumber(string notificationKey);
        void MarkOfferNotificationsAsSent();
        void RemoveAllNotifications();
        void Save();
        string GetLoadedStringData(string key);

        int InstallDate { get; }
        int LastRateUsShownDay { get; set; }
        int AppEnteredTimes { get; set; }
        int FirstOfferFireDay { get; }
        int SecondOfferFireDay { get; }
        bool AppWasRated { get; set; }
        bool AreNotificationsActive { get; }
        bool NeedToSetOfferNotifications { get; }
    }
}
