// Stand-in for the Unity engine: RenderSettings, the scene's ambient light and fog values.
namespace UnityEngine
{
	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1.0f);
		public static Color fogColor = new Color(0.5f, 0.5f, 0.5f, 1.0f);
		public static float fogStartDistance = 0.0f;
		public static float fogEndDistance = 300.0f;
	}
}
