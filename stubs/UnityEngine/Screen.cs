// Stand-in for UnityEngine.Screen: a screen of the size the host sets (1280 x 720 by default).
namespace UnityEngine
{
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool lockCursor { get; set; }
		public static bool showCursor { get; set; } = true;
		public static bool fullScreen { get; set; }

		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
		internal static void ResetState() { width = 1280; height = 720; lockCursor = false; showCursor = true; fullScreen = false; }
	}
}
