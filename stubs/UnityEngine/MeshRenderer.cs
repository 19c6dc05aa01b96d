// Stand-in for the Unity engine: MeshRenderer, the Renderer a scene object carries.
namespace UnityEngine
{
	public class MeshRenderer : Renderer
	{
	}
}
