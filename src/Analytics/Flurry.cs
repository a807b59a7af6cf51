// Stand-in for the Flurry Unity plugin's Analytics.Flurry. It lives here, not in stubs/, because the
// plugin class derives from the project's MonoSingleton. Sessions and events are written to the log
// instead of being sent.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Analytics
{
	public sealed class Flurry : MonoSingleton<Flurry>
	{
		public void StartSession(string androidApiKey, string iosApiKey)
		{
			Debug.Log("[Flurry] StartSession");
		}

		public void LogEvent(string eventName, Dictionary<string, string> parameters)
		{
			Debug.Log("[Flurry] LogEvent " + eventName + " "
				+ string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)));
		}
	}
}
