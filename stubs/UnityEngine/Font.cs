// Stand-in for the Unity engine: Font, a blank placeholder font whose glyphs all share one advance.
namespace UnityEngine
{
	public class Font : Object
	{
		private bool isDynamic = true;
		private float advance = 10.0f;

		public bool dynamic
		{
			get { return isDynamic; }
			set { isDynamic = value; }
		}

		// The width every glyph reports (a scene builder may change it).
		public float characterWidth
		{
			get { return advance; }
			set { advance = value; }
		}

		public bool GetCharacterInfo(char ch, out CharacterInfo info)
		{
			info = new CharacterInfo();
			info.width = advance;
			return true;
		}
	}
}
