// Stand-in for UnityEngine.Application: the data folder, a fixed English system language, and
// OpenURL/Quit recorded in the log (Quit also ends Engine.Run, as the app would end).
using System.IO;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Application
	{
		public static string persistentDataPath
		{
			get
			{
				string path = Path.GetFullPath(Engine.DataFolder);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static SystemLanguage systemLanguage
		{
			get { return SystemLanguage.English; }
		}

		public static string bundleIdentifier
		{
			get { return "com.example.app"; }
		}

		public static void OpenURL(string url)
		{
			Debug.Log("Application.OpenURL: " + url);
		}

		public static void Quit()
		{
			Debug.Log("Application.Quit");
			Scheduler.QuitRequested = true;
		}
	}

	public enum SystemLanguage
	{
		English = 10,
		French = 14,
		German = 15,
		Italian = 21,
		Portuguese = 28,
		Spanish = 34
	}
}
