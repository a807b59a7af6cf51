/*
 * Schedules localized Android local notifications and records each one in the injected
 * notifications model so it can be cancelled later. In ActivateLocalNotifications, the two offer
 * notifications and the first two retention messages are scheduled once, gated by a model flag
 * that is then cleared. The third retention message is cancelled and rescheduled on every
 * activation while notifications are active. Each message goes through ProcessNotification, which
 * looks up the localized text, skips dates on a blocker day of year and picks the banner type,
 * then through Send to LocalNotificationManager.
 */
using System;
using Velterel.Model;
using strange.extensions.context.api;
using Prime31;
using UnityEngine;
using Velterel.View;
using Velterel.Tools;

namespace Velterel.Service
{
	public class LocalNotificationsService : ILocalNotificationsService
	{
		private const string GroupKey = "ABCT";
		private const string SmallIcon = "small_icon";
		private const string LargeIcon = "large_icon";

		private const string Banner = "banner_";
				
		private const string xxhdpiSufix = "_xxhdpi";
		private const string xhdpiSufix = "_xhdpi";
		private const string hdpiSufix = "_hdpi";
		private const string mdpiSufix = "_mdpi";
		private const string ldpiSufix = "_ldpi";

		public LocalNotificationsService()
		{
		}

		[Inject]
		public ILocalNotificationsModel LocalNotificationsModelObject { get; set; }

		public void Init()
		{
		}

		public void ActivateLocalNotifications()
		{
			// The flag is cleared right after scheduling so later launches do not queue the offers
			// and first two retention messages again.
			if (LocalNotificationsModelObject.NeedToSetOfferNotifications)
			{
				SetOfferNotifications();
				SendRetentionNotifications();
				LocalNotificationsModelObject.MarkOfferNotificationsAsSent();
			}

			if (LocalNotificationsModelObject.AreNotificationsActive)
			{
				InitThirdRetentionNotification();
			}
			
			// Persists the cleared flag and any active-notification changes made above.
			LocalNotificationsModelObject.Save();
		}

		public void ClearNotifications()
		{
			LocalNotificationManager.Instance.CancelAllNotifications();
		}

		void SetOfferNotifications()
		{
			{
				// With both blockers at -1 no date can match, since DayOfYear runs from 1 to 366,
				// so both offers always reach Send.
				int firstBlockerDay = -1;
				int secondBlockerDay = -1;

				ProcessNotification(LocalNotificationsModelObject.GetNotificationDate(LocalNotificationsModel.FirstOffer), LocalNotificationsModel.FirstOfferKey, LocalNotificationsModel.FirstOffer, firstBlockerDay, secondBlockerDay);

				ProcessNotification(LocalNotificationsModelObject.GetNotificationDate(LocalNotificationsModel.SecondOffer), LocalNotificationsModel.SecondOfferKey, LocalNotificationsModel.SecondOffer, firstBlockerDay, secondBlockerDay);
			}
		}

		void SendRetentionNotifications()
		{
			{
				int firstBlockerDay = -1;
				int secondBlockerDay = -1;

				// The English sentence is only the lookup key for LocalizationModel, and the
				// "RetensionMessage" string serves both as the date lookup and as the stored
				// extraData.
				ProcessNotification(LocalNotificationsModelObject.GetNotificationDate("FirstRetensionMessage"), "It's a great day to learn a new letter!", "FirstRetensionMessage", firstBlockerDay, secondBlockerDay);

				ProcessNotification(LocalNotificationsModelObject.GetNotificationDate("SecondRetensionMessage"), "Don't forget to practice with us today!", "SecondRetensionMessage", firstBlockerDay, secondBlockerDay);
			}
		}
		
		void InitThirdRetentionNotification()
		{
			// Any earlier third retention message is cancelled first, so repeated activations
			// leave a single pending copy.
			LocalNotificationImplementation oldNotification = LocalNotificationsModelObject.GetActiveNotification("ThirdRetensionMessage");

			if (oldNotification != null)
			{
				CancelNotification(oldNotification);
			}

			int firstBlockerDay = -1;
			int secondBlockerDay = -1;

			ProcessNotification(LocalNotificationsModelObject.GetNotificationDate("ThirdRetensionMessage"), "Beep beep! Time to keep learning", "ThirdRetensionMessage", firstBlockerDay, secondBlockerDay);
		}
		
		void ProcessNotification(DateTime notificationDate, string messageKey, string notificationKey, int firstBlockerDay = -1, int secondBlockerDay = -1)
		{
			string message = LocalizationModel.GetStringFor(messageKey);
			// Turns a doubled percent sign in the localized text into a single one.
			message = message.Replace("%%", "%");

			if ((firstBlockerDay != notificationDate.DayOfYear) &&
			    (secondBlockerDay != notificationDate.DayOfYear))
			{
				// Banner type "1" goes to the two upgrade-offer keys and "2" to everything else,
				// including all retention messages.
				Send(notificationDate, message, notificationKey, notificationKey == "UpgradeOffering" || notificationKey == "SuperUpgradeOffering" ? "1" : "2");
			}
			else
			{
				Debug.Log ("Notification OverLaping| " + notificationDate + " | " + message + " | " + notificationKey);
			}
		}

		void Send(DateTime time, string message, string extraData, string androidBannerType = "1")
		{
			Debug.Log ("Notification | " + time + " | " + message + " | " + extraData);

			SendAndroidNotification(time, message, extraData, androidBannerType);
		}
		
		void CancelNotification(LocalNotificationImplementation notification)
		{
			// The model keeps IDs as strings, so the ID is converted back to the int the manager
			// returned in SendAndroidNotification.
			LocalNotificationManager.Instance.CancelNotification(Convert.ToInt32(notification.ID));
			
			LocalNotificationsModelObject.RemoveNotification(notification);
		}
		
		void SendAndroidNotification(DateTime notificationTime, string message, string extraData, string bannerType)
		{
			// The delay is the target time minus now, so a target already in the past is passed on
			// as a negative TimeSpan.
			int id = LocalNotificationManager.Instance.CreateNotification("ABC Toyland", message, notificationTime - DateTime.Now, bannerType);

			// Stores the returned ID with the notification key and saves at once, so
			// CancelNotification can find it on a later launch.
			LocalNotificationsModelObject.AddActiveNotification(new LocalNotificationImplementation(id.ToString(), extraData));
			LocalNotificationsModelObject.Save();
		}

		AndroidNotificationConfiguration CreateNotification(DateTime notificationTime, string title, string subtitle, string ticker, string extraData, string bannerType)
		{
			TimeSpan delay = notificationTime - DateTime.Now;
			
			AndroidNotificationConfiguration notification = new AndroidNotificationConfiguration((long) delay.TotalSeconds, title, subtitle, ticker);
			string lrgIcon = LargeIcon;
			string smallIcon = SmallIcon;
			
			if (Screen.dpi >= 480)
			{
				lrgIcon += xxhdpiSufix;
				smallIcon += xxhdpiSufix;
			}
			else if (Screen.dpi >= 320)
			{
				lrgIcon += xhdpiSufix;
				smallIcon += xhdpiSufix;
			}
			else if (Screen.dpi >= 240)
			{
				lrgIcon += hdpiSufix;
				smallIcon += hdpiSufix;
			}
			else if (Screen.dpi >= 160)
			{
				lrgIcon += mdpiSufix;
				smallIcon += mdpiSufix;
			}
			else
			{
				lrgIcon += ldpiSufix;
				smallIcon += ldpiSufix;
			}

			notification.groupKey = GroupKey;
			notification.extraData = extraData;
			notification.smallIcon = smallIcon;
			notification.largeIcon = lrgIcon;
			notification.banner = Banner + bannerType;
			
			return notification;
		}
	}
}
