// Stand-in for the Unity engine: Texture2D, a blank placeholder texture.
namespace UnityEngine
{
	public class Texture2D : Texture
	{
		public Texture2D()
		{
		}

		public Texture2D(int width, int height)
		{
		}
	}
}
