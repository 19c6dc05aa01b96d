// Stand-in for the Unity engine: AudioClip, a named sound that only holds its length.
namespace UnityEngine
{
	public class AudioClip : Object
	{
		private float clipLength;

		public float length
		{
			get { return clipLength; }
			set { clipLength = value; }
		}
	}
}
