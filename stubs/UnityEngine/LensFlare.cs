// Stand-in for the Unity engine: LensFlare, which holds its colour and draws nothing.
namespace UnityEngine
{
	public class LensFlare : Behaviour
	{
		public Color color = Color.white;
	}
}
