// Stand-in for the Unity engine: Texture, the base of the image assets (no pixels).
namespace UnityEngine
{
	public class Texture : Object
	{
	}
}
