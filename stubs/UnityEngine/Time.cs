// Stand-in for UnityEngine.Time: simulated time advanced by the frame loop's fixed step
// (UnityEngine.StandIn.Engine.FrameTime). Real time equals simulated time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_time;
		internal static int s_frameCount;
		private static float s_deltaTime;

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
			get { return (float)s_time; }
		}

		public static float realtimeSinceStartup
		{
			get { return (float)s_time; }
		}

		internal static void Advance(float frameTime)
		{
			s_frameCount++;
			s_deltaTime = frameTime;
			s_time += frameTime;
		}

		internal static void Reset()
		{
			s_time = 0;
			s_frameCount = 0;
			s_deltaTime = 0f;
		}
	}
}
