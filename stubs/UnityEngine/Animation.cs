// Stand-in for the Unity engine: Animation, the legacy player of named clips (plays time values only).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animation : Behaviour, IEnumerable
	{
		private AnimationClip defaultClip;
		private List<AnimationClip> addedClips = new List<AnimationClip>();
		private List<string> addedNames = new List<string>();
		[NonSerialized] private List<AnimationState> states;

		public AnimationClip clip
		{
			get { return defaultClip; }
			set
			{
				defaultClip = value;
				if (states != null && value != null && Find(value.name) == null)
				{
					states.Add(new AnimationState(value, value.name));
				}
			}
		}

		public AnimationState this[string name]
		{
			get { return Find(name); }
		}

		public bool isPlaying
		{
			get
			{
				List<AnimationState> all = States();
				for (int i = 0; i < all.Count; i++)
				{
					if (all[i].enabled)
					{
						return true;
					}
				}
				return false;
			}
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			if (addedClips == null)
			{
				addedClips = new List<AnimationClip>();
				addedNames = new List<string>();
			}
			addedClips.Add(clip);
			addedNames.Add(newName);
			if (states != null)
			{
				AddState(clip, newName);
			}
		}

		public bool Play()
		{
			if (defaultClip == null)
			{
				return false;
			}
			return Play(defaultClip.name);
		}

		// As Unity's: the others on the state's layer stop; a state already playing keeps its time, a stopped one starts at 0.
		public bool Play(string animation)
		{
			AnimationState state = Find(animation);
			if (state == null)
			{
				return false;
			}
			List<AnimationState> all = States();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i] != state && all[i].layer == state.layer)
				{
					all[i].enabled = false;
					all[i].time = 0.0f;
				}
			}
			if (!state.enabled)
			{
				state.time = 0.0f;
				state.enabled = true;
			}
			return true;
		}

		/// <summary>
		/// Both CrossFade overloads just call Play, so the clip takes over at once and the others
		/// on its layer stop at once; Unity blends over fadeLength seconds, which is 0.3 by
		/// default, and this stub ignores that argument.
		/// </summary>
		public void CrossFade(string animation)
		{
			Play(animation);
		}

		public void CrossFade(string animation, float fadeLength)
		{
			Play(animation);
		}

		public void Stop()
		{
			List<AnimationState> all = States();
			for (int i = 0; i < all.Count; i++)
			{
				all[i].enabled = false;
				all[i].time = 0.0f;
			}
		}

		public void Stop(string name)
		{
			AnimationState state = Find(name);
			if (state != null)
			{
				state.enabled = false;
				state.time = 0.0f;
			}
		}

		public bool IsPlaying(string name)
		{
			AnimationState state = Find(name);
			return state != null && state.enabled;
		}

		/// <summary>
		/// The body is empty here; Unity's Sample applies the current time of every enabled state
		/// to the animated objects straight away.
		/// </summary>
		public void Sample()
		{
		}

		public IEnumerator GetEnumerator()
		{
			return new List<AnimationState>(States()).GetEnumerator();
		}

		internal override void Tick(float deltaTime)
		{
			if (states == null)
			{
				return;
			}
			for (int i = 0; i < states.Count; i++)
			{
				states[i].Advance(deltaTime);
			}
		}

		// The states are run-time only: built on first use from the default clip and the added clips.
		private List<AnimationState> States()
		{
			if (states == null)
			{
				states = new List<AnimationState>();
				if (defaultClip != null)
				{
					states.Add(new AnimationState(defaultClip, defaultClip.name));
				}
				if (addedClips != null)
				{
					for (int i = 0; i < addedClips.Count; i++)
					{
						AddState(addedClips[i], addedNames[i]);
					}
				}
			}
			return states;
		}

		private void AddState(AnimationClip clip, string name)
		{
			AnimationState state = Find(name);
			if (state != null)
			{
				state.clip = clip;
			}
			else
			{
				states.Add(new AnimationState(clip, name));
			}
		}

		private AnimationState Find(string name)
		{
			List<AnimationState> all = States();
			for (int i = 0; i < all.Count; i++)
			{
				if (all[i].name == name)
				{
					return all[i];
				}
			}
			return null;
		}
	}
}
