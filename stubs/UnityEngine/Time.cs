// Stand-in for UnityEngine's Time (Unity 4 API), written for this project's scripts: a frame is 1/60 s, deterministic.
namespace UnityEngine
{
	public static class Time
	{
		internal const float FrameTime = 1f / 60f;
		internal static double s_Time, s_FixedTime, s_Real;
		internal static bool s_InFixed;
		static float s_Delta, s_Scale = 1f;

		public static float time { get { return (float)(s_InFixed ? s_FixedTime : s_Time); } }
		public static float deltaTime { get { return s_InFixed ? fixedDeltaTime : s_Delta; } }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return s_Scale; } set { s_Scale = Mathf.Max(0f, value); } }
		public static float realtimeSinceStartup { get { return (float)s_Real; } }
		public static int frameCount { get; private set; }

		internal static void BeginFrame()
		{
			frameCount++;
			s_Delta = FrameTime * s_Scale;
			s_Time += s_Delta;
			s_Real += FrameTime;
		}

		// One fixed step is due while fixed time lags scaled time.
		internal static bool NextFixedStep()
		{
			if (s_FixedTime + fixedDeltaTime > s_Time + 1e-6) return false;
			s_FixedTime += fixedDeltaTime;
			return true;
		}

		internal static void Reset()
		{
			s_Time = s_FixedTime = s_Real = 0;
			s_Delta = 0f;
			s_Scale = 1f;
			s_InFixed = false;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
