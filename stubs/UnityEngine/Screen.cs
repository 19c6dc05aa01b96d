// Stand-in for the Unity engine: Screen, holding the size a caller sets as the device would.
namespace UnityEngine
{
	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static bool fullScreen = true;
		public static bool showCursor = true;
	}
}
