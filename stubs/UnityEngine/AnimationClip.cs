// Stand-in for the Unity engine: AnimationClip, a named clip that only holds its length.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		private float clipLength;

		public float length
		{
			get { return clipLength; }
			set { clipLength = value; }
		}
	}
}
