// Stand-in for UnityEngine.Debug: log lines go to standard output and into
// UnityEngine.StandIn.Engine.Log. Warnings and errors carry a "Warning: " / "Error: " prefix;
// a logged exception reads "<ExceptionType>: <message>".
using System;
using UnityEngine.StandIn;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message)
		{
			Write(Text(message));
		}

		public static void Log(object message, Object context)
		{
			Log(message);
		}

		public static void LogFormat(string format, params object[] args)
		{
			Write(string.Format(format, args));
		}

		public static void LogWarning(object message)
		{
			Write("Warning: " + Text(message));
		}

		public static void LogWarning(object message, Object context)
		{
			LogWarning(message);
		}

		public static void LogWarningFormat(string format, params object[] args)
		{
			LogWarning(string.Format(format, args));
		}

		public static void LogError(object message)
		{
			Write("Error: " + Text(message));
		}

		public static void LogError(object message, Object context)
		{
			LogError(message);
		}

		public static void LogErrorFormat(string format, params object[] args)
		{
			LogError(string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			Write(exception.GetType().Name + ": " + exception.Message);
			foreach (string frame in (exception.StackTrace ?? "").Split('\n'))
			{
				if (frame.Length > 0 && !frame.Contains("System.Reflection") && !frame.Contains("InvokeStub_") && !frame.Contains("UnityEngine.StandIn"))
					Console.WriteLine(frame.TrimEnd('\r'));
			}
		}

		public static void LogException(Exception exception, Object context)
		{
			LogException(exception);
		}

		private static string Text(object message)
		{
			if (message == null)
				return "Null";
			return message.ToString();
		}

		/// <summary>Adds a line to the log and prints it (the game also logs from worker threads).</summary>
		private static void Write(string line)
		{
			lock (Engine.Log)
			{
				Engine.Log.Add(line);
				Console.WriteLine(line);
			}
		}
	}

	public class UnityException : Exception
	{
		public UnityException()
		{
		}

		public UnityException(string message) : base(message)
		{
		}
	}
}
