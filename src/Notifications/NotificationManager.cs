using System.Collections.Generic;
using UnityEngine;

namespace Velterel.Notifications
{
	/// <summary>
	/// Push-notification user tags. The push provider is not present here, so the tags are written
	/// to the log instead of being sent.
	/// </summary>
	public static class NotificationManager
	{
		public static void SendUserTag(string key, string value)
		{
			Debug.Log("[Push] tag " + key + "=" + value);
		}

		public static void SendUserTags(Dictionary<string, string> tags)
		{
			foreach (var tag in tags)
			{
				SendUserTag(tag.Key, tag.Value);
			}
		}
	}
}
