// Stand-in for UnityEngine.Debug: log lines go to standard output and into
// UnityEngine.StandIn.Engine.Log. Warnings and errors carry a "Warning: " / "Error: " prefix;
// a logged exception reads "<ExceptionType>: <message>" (its stack trace goes to standard output only).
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

		public static void LogWarning(object message)
		{
			Write("Warning: " + Text(message));
		}

		public static void LogError(object message)
		{
			Write("Error: " + Text(message));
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

		private static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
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
}
