// Stand-in for UnityEngine.Screen, SleepTimeout and Handheld (Unity 4.x API): a screen whose size and dpi the host sets.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1024;
		public static int height = 768;
		public static float dpi = 132f;
		public static int sleepTimeout;
		public static bool showCursor = true;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public static class Handheld
	{
		public static void ClearShaderCache() { }
	}
}
