// Stand-in for the Unity engine: Gizmos, the editor's debug drawing (draws nothing).
namespace UnityEngine
{
	public static class Gizmos
	{
		public static Color color = Color.white;

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
