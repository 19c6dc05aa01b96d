// Stand-in for the Unity engine: AnimationState, the play head of one clip in an Animation.
using System;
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
		public WrapMode wrapMode;

		internal AnimationState(AnimationClip clip, string name)
		{
			stateClip = clip;
			stateName = name;
			wrapMode = clip != null ? clip.wrapMode : WrapMode.Once;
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

		// One frame of the state's wrap mode: at either end of the clip, Once stops the state with its time there,
		// Loop starts it over, and ClampForever keeps it enabled at the end.
		internal void Advance(float deltaTime)
		{
			if (!enabled || speed == 0.0f)
			{
				return;
			}
			time += deltaTime * speed;
			float l = length;
			if (wrapMode == WrapMode.Loop && l > 0.0f)
			{
				time -= l * (float)Math.Floor(time / l);
			}
			else if ((speed > 0.0f && time >= l) || (speed < 0.0f && time <= 0.0f))
			{
				time = speed > 0.0f ? l : 0.0f;
				enabled = wrapMode == WrapMode.ClampForever;
			}
		}
	}
}
