// Stand-in for the Unity engine: TextMesh, which holds a text and how it is laid out.
namespace UnityEngine
{
	public class TextMesh : Component
	{
		public string text = string.Empty;
		public TextAnchor anchor = TextAnchor.UpperLeft;
		public float characterSize = 1.0f;
		public Font font;
	}
}
