// Stand-in for Unity (UnityEngine): Debug, each log a line on standard output (the only display); debug drawing draws nothing.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public static class Debug
	{
		static bool s_InHandler;

		public static bool isDebugBuild { get; set; }

		static void Write(LogType type, string message, string stackTrace)
		{
			string prefix = type == LogType.Log ? "" : type == LogType.Warning ? "Warning: " : type == LogType.Exception ? "Exception: " : "Error: ";
			Console.Out.WriteLine(prefix + message);
			if (s_InHandler)
				return;
			s_InHandler = true;
			try {
				Application.RaiseLog(message, stackTrace, type);
			} finally {
				s_InHandler = false;
			}
		}

		static string Text(object message)
		{
			return message == null ? "Null" : message.ToString();
		}

		public static void Log(object message)
		{
			Write(LogType.Log, Text(message), "");
		}

		public static void LogWarning(object message)
		{
			Write(LogType.Warning, Text(message), "");
		}

		public static void LogError(object message)
		{
			Write(LogType.Error, Text(message), "");
		}

		public static void LogError(object message, Object context)
		{
			// The context is ignored here; Unity uses it to highlight that object when the console
			// message is selected.
			Write(LogType.Error, Text(message), "");
		}

		public static void LogException(Exception exception)
		{
			string stack = exception.StackTrace ?? "";
			Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, stack);
			foreach (string line in stack.Split('\n')) {
				if (line.Length > 0 && !line.Contains("System.Reflection.") && !line.Contains("InvokeStub_"))
					Console.Out.WriteLine(line.TrimEnd('\r'));
			}
		}

		/// <summary>
		/// Draws nothing here, while Unity draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color)
		{
		}

		public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration)
		{
		}

	}
}
