// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
using System;

namespace UnityEngine
{
	/// <summary>The running application: scene loading, folders, log callback, quitting.</summary>
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		internal static LogCallback s_logCallback;
		[ThreadStatic] static bool s_inCallback;

		/// <summary>Sets the single log handler (null removes it); it hears the messages logged on the thread that runs the frames.</summary>
		public static void RegisterLogCallback(LogCallback handler)
		{
			s_logCallback = handler;
		}

		internal static void Emit(string condition, string stackTrace, LogType type)
		{
			if (Engine.logToStandardError) {
				string line = type == LogType.Log ? condition : type + ": " + condition;
				if (type == LogType.Exception && stackTrace.Length > 0) line += Environment.NewLine + stackTrace;
				Console.Error.WriteLine(line);
			}
			// As in Unity 4, the callback hears only the main thread's messages.
			var handler = s_logCallback;
			if (handler == null || s_inCallback || System.Threading.Thread.CurrentThread.ManagedThreadId != Engine.s_mainThread) return;
			s_inCallback = true;
			try {
				handler(condition, stackTrace, type);
			} catch (Exception e) {
				if (Engine.logToStandardError) Console.Error.WriteLine("Exception in log callback: " + e);
			} finally {
				s_inCallback = false;
			}
		}

		public static bool isPlaying { get { return true; } }

		public static string temporaryCachePath { get { return Engine.temporaryCachePath; } }
		public static string dataPath { get { return Engine.dataPath; } }
		public static string streamingAssetsPath { get { return Engine.streamingAssetsPath; } }

		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		/// <summary>Destroys every object not kept with DontDestroyOnLoad, then builds the scene (at the start of the next frame).</summary>
		public static void LoadLevel(string name)
		{
			if (!CanLoad(name)) return;
			Engine.QueueLoad(name, null);
		}

		/// <summary>Builds the scene next to the loaded ones at the start of the next frame; the operation is done after the build.</summary>
		public static AsyncOperation LoadLevelAdditiveAsync(string name)
		{
			var op = new AsyncOperation();
			if (!CanLoad(name)) {
				op.m_isDone = true;
				return op;
			}
			Engine.QueueLoad(name, op);
			return op;
		}

		static bool CanLoad(string name)
		{
			if (Engine.HasScene(name)) return true;
			Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		/// <summary>Opens nothing; the URL is kept in Engine.openedUrls.</summary>
		public static void OpenURL(string url)
		{
			Engine.openedUrls.Add(url);
		}

		/// <summary>Sets Engine.quitRequested; the frame loop stops running frames.</summary>
		public static void Quit()
		{
			Engine.quitRequested = true;
		}
	}

	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1,
		Normal = 2,
		High = 4
	}
}
