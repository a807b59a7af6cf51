using System.Collections.Generic;

namespace Velterel.Notifications
{
	/// <summary>
	/// Push-notification user tags. The push provider is not present here, so the tags are kept in
	/// memory.
	/// </summary>
	public static class NotificationManager
	{
		public static readonly Dictionary<string, string> Tags = new Dictionary<string, string>();

		public static void SendUserTag(string key, string value)
		{
			Tags[key] = value;
		}

		public static void SendUserTags(Dictionary<string, string> tags)
		{
			foreach (var tag in tags)
			{
				Tags[tag.Key] = tag.Value;
			}
		}
	}
}
