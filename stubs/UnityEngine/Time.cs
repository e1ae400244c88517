// Stand-in for UnityEngine.Time: a fixed 30 frames a second, advanced by EngineHost.Step.
namespace UnityEngine
{
	public class Time
	{
		public const float FrameSeconds = 1f / 30f;

		internal static double s_time, s_unscaledTime;
		internal static float s_timeScale = 1f;
		internal static int s_frameCount;

		public static float deltaTime { get { return FrameSeconds * s_timeScale; } }
		public static float unscaledDeltaTime { get { return FrameSeconds; } }
		/// <summary>Unscaled frame time since start (the stand-in has no wall clock, so runs are repeatable).</summary>
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }
		public static int frameCount { get { return s_frameCount; } }

		public static float timeScale
		{
			get { return s_timeScale; }
			set { s_timeScale = value < 0f ? 0f : value; }
		}

		internal static void Advance()
		{
			s_frameCount++;
			s_time += (double)FrameSeconds * s_timeScale;
			s_unscaledTime += FrameSeconds;
		}

		internal static void ResetClock()
		{
			s_time = 0; s_unscaledTime = 0; s_timeScale = 1f; s_frameCount = 0;
		}
	}
}
