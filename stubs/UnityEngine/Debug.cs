// Stand-in for UnityEngine's Debug (Unity 4 API), written for this project's scripts: messages go to Player.Print.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Player.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Player.Print("Warning: " + message); }
		public static void LogError(object message) { Player.Print("Error: " + message); }
		// One line: the type, the message and the innermost frame.
		public static void LogException(Exception exception)
		{
			string at = exception.StackTrace == null ? "" : " " + exception.StackTrace.Split('\n')[0].Trim();
			Player.Print("Exception: " + exception.GetType().Name + ": " + exception.Message + at);
		}
	}
}
