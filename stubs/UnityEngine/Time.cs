// Stand-in for the Unity engine's Time (headless): simulated time driven by Host.RunFrames, Host.FrameTime a frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static float s_Time;
		internal static float s_DeltaTime;
		internal static float s_UnscaledTime;
		internal static float s_UnscaledDeltaTime;
		internal static float s_Realtime;
		internal static float s_FixedTime;
		internal static int s_FrameCount;
		internal static bool s_InFixedStep;
		private static float s_TimeScale = 1f;
		private static float s_FixedDeltaTime = 0.02f;
		private static float s_MaximumDeltaTime = 1f / 3f;

		public static float time
		{
			get { return s_InFixedStep ? s_FixedTime : s_Time; }
		}

		public static float deltaTime
		{
			get { return s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime; }
		}

		public static float unscaledTime
		{
			get { return s_UnscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_UnscaledDeltaTime; }
		}

		/// <summary>
		/// realtimeSinceStartup here moves only by the simulated frame time given to BeginFrame.
		/// Unity's reads the real clock.
		/// </summary>
		public static float realtimeSinceStartup
		{
			get { return s_Realtime; }
		}

		public static float timeScale
		{
			get { return s_TimeScale; }
			set { s_TimeScale = value < 0f ? 0f : value; }
		}

		public static float fixedDeltaTime
		{
			get { return s_FixedDeltaTime; }
			set { s_FixedDeltaTime = value; }
		}

		public static float maximumDeltaTime
		{
			get { return s_MaximumDeltaTime; }
			set { s_MaximumDeltaTime = value; }
		}

		internal static void BeginFrame(float zFrameTime)
		{
			s_FrameCount++;
			s_UnscaledDeltaTime = zFrameTime;
			s_UnscaledTime += zFrameTime;
			s_Realtime += zFrameTime;
			float dt = zFrameTime < s_MaximumDeltaTime ? zFrameTime : s_MaximumDeltaTime;
			s_DeltaTime = dt * s_TimeScale;
			s_Time += s_DeltaTime;
		}

		internal static void Reset()
		{
			s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_Realtime = s_FixedTime = 0f;
			s_FrameCount = 0;
			s_InFixedStep = false;
			s_TimeScale = 1f;
			s_FixedDeltaTime = 0.02f;
			s_MaximumDeltaTime = 1f / 3f;
		}
	}
}
