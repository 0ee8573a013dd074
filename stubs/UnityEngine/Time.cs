// Part of the stand-in for the Unity engine (Unity 4 API as the game calls it).
namespace UnityEngine
{
	/// <summary>Frame time, driven by Engine.Step.</summary>
	public static class Time
	{
		/// <summary>Scaled time of the current frame since the start.</summary>
		public static float time { get { return Engine.s_time; } }

		/// <summary>Scaled length of the current frame (Engine.deltaTime * timeScale).</summary>
		public static float deltaTime { get { return Engine.deltaTime * Engine.s_timeScale; } }

		public static float timeScale
		{
			get { return Engine.s_timeScale; }
			set { Engine.s_timeScale = value; }
		}

		public static int frameCount { get { return Engine.s_frameCount; } }

		/// <summary>Unscaled time since the start (the wall clock when Engine.realTime is on).</summary>
		public static float realtimeSinceStartup { get { return Engine.realtimeSinceStartup; } }
	}

	/// <summary>The screen size (Engine.screenWidth/screenHeight).</summary>
	public static class Screen
	{
		public static int width { get { return Engine.screenWidth; } }
		public static int height { get { return Engine.screenHeight; } }
	}

	/// <summary>What the device tells about itself.</summary>
	public static class SystemInfo
	{
		/// <summary>System memory in megabytes.</summary>
		public static int systemMemorySize { get { return 2048; } }
	}
}
