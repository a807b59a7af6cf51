// Stand-in for UnityEngine.AndroidJavaObject, AndroidJavaClass and AndroidJavaException: an Android
// device where no other app is installed. UnityPlayer.currentActivity and its getPackageManager() are
// there, and getPackageInfo throws, as Android's NameNotFoundException does, for any package but this
// app's (Application.bundleIdentifier). Every other Java call does nothing and answers null (or the
// type's default).
using System;

namespace UnityEngine
{
	public class AndroidJavaObject
	{
		private const string Activity = "android.app.Activity";
		private const string PackageManager = "android.content.pm.PackageManager";

		internal string _className;

		public ReturnType Call<ReturnType>(string methodName, params object[] args)
		{
			if (_className == Activity && methodName == "getPackageManager")
			{
				return (ReturnType)(object)new AndroidJavaObject { _className = PackageManager };
			}
			if (_className == PackageManager && methodName == "getPackageInfo")
			{
				if ((string)args[0] != Application.bundleIdentifier)
				{
					throw new AndroidJavaException("android.content.pm.PackageManager$NameNotFoundException: " + args[0]);
				}
				return (ReturnType)(object)new AndroidJavaObject { _className = "android.content.pm.PackageInfo" };
			}
			return default(ReturnType);
		}

		public void CallStatic(string methodName, params object[] args)
		{
		}

		public FieldType GetStatic<FieldType>(string fieldName)
		{
			if (_className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
			{
				return (FieldType)(object)new AndroidJavaObject { _className = Activity };
			}
			return default(FieldType);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className)
		{
			_className = className;
		}
	}

	public sealed class AndroidJavaException : Exception
	{
		public AndroidJavaException(string message)
			: base(message)
		{
		}
	}
}
