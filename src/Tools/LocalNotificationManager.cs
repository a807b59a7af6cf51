using System;
using System.Collections.Generic;

namespace Velterel.Tools
{
	/// <summary>
	/// Plain stand-in for the device's local notifications: scheduled notifications are kept in
	/// memory by ID with their fire time and banner type.
	/// </summary>
	public class LocalNotificationManager
	{
		public class Notification
		{
			public DateTime FireTime;
			public string BannerType;
		}

		public static readonly LocalNotificationManager Instance = new LocalNotificationManager();

		public readonly Dictionary<int, Notification> Scheduled = new Dictionary<int, Notification>();

		private int _lastID;

		/// <summary>
		/// Schedules a notification after the delay and returns its ID.
		/// </summary>
		public int CreateNotification(string title, string message, TimeSpan delay, string bannerType)
		{
			_lastID++;
			Scheduled[_lastID] = new Notification { FireTime = DateTime.Now + delay, BannerType = bannerType };
			return _lastID;
		}

		public void CancelNotification(int id)
		{
			Scheduled.Remove(id);
		}

		public void CancelAllNotifications()
		{
			Scheduled.Clear();
		}
	}
}
