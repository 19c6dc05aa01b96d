// Stand-in for the Unity engine: MeshFilter, which holds the mesh of a scene object.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		public Mesh mesh;
	}
}
