// Stand-in for UnityEngine.Time (Unity engine core): frame time, set by the frame loop (PlayerLoopHost).
namespace UnityEngine
{
	public partial class Time
	{
		// Scaled seconds since the previous frame.
		public static float deltaTime { get; internal set; }
		// Scaled seconds since the start (or the last PlayerLoopHost.Reset), as of this frame's beginning.
		public static float time { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; internal set; }

		// Kept in double so that long runs don't drift; time is read from it.
		internal static double s_Time;
		// Time of the last fixed step.
		internal static double s_FixedTime;
	}
}
