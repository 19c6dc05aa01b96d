// Stand-in for the Unity engine: CharacterInfo, the metrics of one glyph.
namespace UnityEngine
{
	public struct CharacterInfo
	{
		public float width;
	}
}
