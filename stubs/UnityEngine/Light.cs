// Stand-in for the Unity engine: Light, which holds the layers it lights and lights nothing.
namespace UnityEngine
{
	public class Light : Behaviour
	{
		public int cullingMask = -1;
	}
}
