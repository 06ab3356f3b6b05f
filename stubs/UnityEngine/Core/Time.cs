// Stand-in for the Unity engine: Time, advanced by EngineHost.Frame.
namespace UnityEngine
{
	public static class Time
	{
		internal static double s_Time, s_Fixed;
		internal static bool s_InFixed;
		static float delta;

		public static float time => (float)(s_InFixed ? s_Fixed : s_Time);
		public static float deltaTime => s_InFixed ? fixedDeltaTime : delta;
		public static float unscaledDeltaTime => delta;
		/// <summary>
		/// This is the summed frame time, not wall-clock time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup => (float)s_Time;
		public static float fixedDeltaTime => 0.02f;
		public static int frameCount { get; private set; }

		internal static void Advance(float dt)
		{
			frameCount++;
			delta = dt;
			s_Time += dt;
		}

		internal static void Clear()
		{
			s_Time = s_Fixed = 0;
			delta = 0f;
			frameCount = 0;
		}
	}
}
