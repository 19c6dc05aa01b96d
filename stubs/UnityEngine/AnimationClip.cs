// Stand-in for the Unity engine: AnimationClip, a named clip that only holds its length and wrap mode.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		private float clipLength;

		public WrapMode wrapMode = WrapMode.Once;

		public float length
		{
			get { return clipLength; }
			set { clipLength = value; }
		}
	}
}
