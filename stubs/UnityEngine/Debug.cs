// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;

namespace UnityEngine
{
	/// <summary>Logging to standard error and to the Application log callback.</summary>
	public static class Debug
	{
		public static void Log(object message) { Write(LogType.Log, message); }
		public static void Log(object message, Object context) { Write(LogType.Log, message); }
		public static void LogWarning(object message) { Write(LogType.Warning, message); }
		public static void LogError(object message) { Write(LogType.Error, message); }

		public static void LogFormat(string format, params object[] args)
		{
			Write(LogType.Log, string.Format(format, args));
		}

		public static void LogException(Exception exception)
		{
			LogException(exception, null);
		}

		public static void LogException(Exception exception, Object context)
		{
			// As Unity does, the exceptions it wraps are shown too.
			string stack = exception.StackTrace ?? string.Empty;
			for (var inner = exception.InnerException; inner != null; inner = inner.InnerException)
			{
				stack += "\ncaused by " + inner.GetType().Name + ": " + inner.Message + "\n" + (inner.StackTrace ?? string.Empty);
			}
			Application.Emit(exception.GetType().Name + ": " + exception.Message, stack, LogType.Exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition) Write(LogType.Assert, "Assertion failed");
		}

		static void Write(LogType type, object message)
		{
			string text = message == null ? "Null" : message.ToString();
			string stack = type == LogType.Log || type == LogType.Warning ? string.Empty : Environment.StackTrace;
			Application.Emit(text, stack, type);
		}
	}

	public enum LogType
	{
		Error = 0,
		Assert = 1,
		Warning = 2,
		Log = 3,
		Exception = 4
	}
}
