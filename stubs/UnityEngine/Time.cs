// Stand-in for the Unity engine's Time: fixed 1/60 s frames, deterministic.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameLength = 1f / 60f;
		static float s_DeltaTime = FrameLength, s_TimeScale = 1f, s_FixedDeltaTime = FrameLength;
		internal static bool s_InFixed;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeSinceLevelLoad { get; private set; }
		/// <summary>
		/// Unlike the engine, where this is real elapsed time, this stub advances it by exactly
		/// 1/60 s per frame.
		/// </summary>
		public static float realtimeSinceStartup => unscaledTime;
		public static int frameCount { get; private set; }
		public static int renderedFrameCount => frameCount;
		// Inside FixedUpdate it is the fixed step, as in the engine.
		public static float deltaTime => s_InFixed ? s_FixedDeltaTime : s_DeltaTime;
		public static float unscaledDeltaTime => FrameLength;
		public static float fixedDeltaTime { get => s_FixedDeltaTime; set => s_FixedDeltaTime = value; }
		public static float timeScale { get => s_TimeScale; set => s_TimeScale = value < 0f ? 0f : value; }

		internal static void BeginFrame()
		{
			frameCount++;
			s_DeltaTime = FrameLength * s_TimeScale;
			time += s_DeltaTime;
			unscaledTime += FrameLength;
			timeSinceLevelLoad += s_DeltaTime;
		}

		internal static void LevelLoaded() => timeSinceLevelLoad = 0f;

		internal static void ResetTime()
		{
			time = unscaledTime = timeSinceLevelLoad = 0f;
			frameCount = 0;
			s_TimeScale = 1f;
			s_DeltaTime = s_FixedDeltaTime = FrameLength;
			s_InFixed = false;
		}
	}
}
