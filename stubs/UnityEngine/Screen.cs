// Stand-in for UnityEngine.Screen and UnityEngine.SleepTimeout: a fixed portrait 1080 x 1920 screen.
namespace UnityEngine
{
	public sealed class Screen
	{
		public static int width { get { return 1080; } }
		public static int height { get { return 1920; } }
		public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
		public static bool fullScreen { get; set; } = true;
	}

	public sealed class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}
}
