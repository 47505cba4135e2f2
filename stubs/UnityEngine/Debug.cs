// Stand-in for the Unity engine's Debug: the log goes to standard output; drawing does nothing.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		static void Write(string text) => Console.Out.WriteLine(text);
		static string Text(object message) => message == null ? "Null" : message.ToString();

		public static void Log(object message) => Write(Text(message));
		public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args));
		public static void LogWarning(object message) => Write("Warning: " + Text(message));
		public static void LogError(object message) => Write("Error: " + Text(message));
		public static void LogException(Exception exception) => Write("Exception: " + exception);

		public static void DrawLine(Vector3 start, Vector3 end) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f) { }
	}
}
