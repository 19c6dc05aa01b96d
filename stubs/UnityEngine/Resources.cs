// Stand-in for the Unity engine: Resources, whose art is missing, so each load gives a blank placeholder.
namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path)
		{
			Texture2D placeholder = new Texture2D();
			placeholder.name = path;
			return placeholder;
		}
	}
}
