// Stand-in for the Unity engine: Time, advanced by EngineHost.Frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Unscaled, s_Fixed;
		internal static bool s_InFixed;
		static float delta, unscaledDelta;

		public static float time => (float)(s_InFixed ? s_Fixed : s_Time);
		public static float deltaTime => s_InFixed ? fixedDeltaTime : delta;
		public static float unscaledTime => (float)s_Unscaled;
		public static float unscaledDeltaTime => unscaledDelta;
		public static float realtimeSinceStartup => (float)s_Unscaled;
		public static float timeScale { get; set; } = 1f;
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			unscaledDelta = dt;
			delta = dt * timeScale;
			s_Unscaled += dt;
			s_Time += delta;
		}

		internal static void Clear()
		{
			s_Time = s_Unscaled = s_Fixed = 0;
			delta = unscaledDelta = 0f;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
			frameCount = 0;
		}
	}
}
