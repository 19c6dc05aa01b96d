// Stand-in for the Unity engine: AnimationState, the play head of one clip in an Animation.
namespace UnityEngine
{
	public class AnimationState : TrackedReference
	{
		private string stateName;
		private AnimationClip stateClip;

		public bool enabled;
		public float time;
		public float speed = 1.0f;
		public int layer;

		internal AnimationState(AnimationClip clip, string name)
		{
			stateClip = clip;
			stateName = name;
		}

		public string name
		{
			get { return stateName; }
			set { stateName = value; }
		}

		public AnimationClip clip
		{
			get { return stateClip; }
			internal set { stateClip = value; }
		}

		public float length
		{
			get { return stateClip != null ? stateClip.length : 0.0f; }
		}

		public float normalizedTime
		{
			get
			{
				float l = length;
				return l > 0.0f ? time / l : 0.0f;
			}
			set { time = value * length; }
		}

		public float normalizedSpeed
		{
			get
			{
				float l = length;
				return l > 0.0f ? speed / l : 0.0f;
			}
			set { speed = value * length; }
		}

		// One frame of the default Once wrap mode: the state stops at either end of the clip, and its time stays there.
		internal void Advance(float deltaTime)
		{
			if (!enabled || speed == 0.0f)
			{
				return;
			}
			time += deltaTime * speed;
			float l = length;
			if (speed > 0.0f && time >= l)
			{
				time = l;
				enabled = false;
			}
			else if (speed < 0.0f && time <= 0.0f)
			{
				time = 0.0f;
				enabled = false;
			}
		}
	}
}
