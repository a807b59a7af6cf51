// Stand-in for UnityEngine.Time: simulated time advanced by the frame loop's fixed step
// (UnityEngine.StandIn.Engine.FrameTime). Real time equals simulated time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;
		internal static double s_unscaledTime;
		internal static int s_frameCount;
		private static float s_deltaTime;
		private static float s_unscaledDeltaTime;

		public static float time
		{
			get { return (float)s_time; }
		}

		public static float deltaTime
		{
			get { return s_deltaTime; }
		}

		public static float unscaledTime
		{
			get { return (float)s_unscaledTime; }
		}

		public static float unscaledDeltaTime
		{
			get { return s_unscaledDeltaTime; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_unscaledTime; }
		}

		public static float timeSinceLevelLoad
		{
			get { return (float)s_time; }
		}

		public static float fixedDeltaTime { get; set; } = 0.02f;

		public static float timeScale { get; set; } = 1f;

		public static int frameCount
		{
			get { return s_frameCount; }
		}

		internal static void Advance(float frameTime)
		{
			s_frameCount++;
			s_unscaledDeltaTime = frameTime;
			s_deltaTime = frameTime * timeScale;
			s_unscaledTime += frameTime;
			s_time += s_deltaTime;
		}

		internal static void Reset()
		{
			s_time = 0;
			s_unscaledTime = 0;
			s_frameCount = 0;
			s_deltaTime = 0f;
			s_unscaledDeltaTime = 0f;
			timeScale = 1f;
		}
	}
}
