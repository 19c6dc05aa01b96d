// Stand-in for the Unity engine: AudioSource, which tracks a clip's play position and makes no sound.
using System;

namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1.0f;
		public float pitch = 1.0f;
		public bool loop;
		public bool mute;
		public bool ignoreListenerPause;
		public bool ignoreListenerVolume;
		[NonSerialized] private float playTime;
		[NonSerialized] private bool playing;
		[NonSerialized] private AudioClip lastOneShot;

		public float time
		{
			get { return playTime; }
			set { playTime = value; }
		}

		public bool isPlaying
		{
			get { return playing; }
		}

		// The clip given to the latest PlayOneShot (one-shots leave clip, time and isPlaying alone).
		public AudioClip lastOneShotClip
		{
			get { return lastOneShot; }
		}

		public void Play()
		{
			if (clip == null)
			{
				return;
			}
			playing = true;
			playTime = 0.0f;
		}

		public void Stop()
		{
			playing = false;
			playTime = 0.0f;
		}

		public void PlayOneShot(AudioClip clip)
		{
			lastOneShot = clip;
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			lastOneShot = clip;
		}

		// A clip of length 0 plays until stopped; a paused listener holds every source that does not ignore the pause.
		internal override void Tick(float deltaTime)
		{
			if (!playing || (AudioListener.pause && !ignoreListenerPause))
			{
				return;
			}
			playTime += deltaTime * pitch;
			float length = clip != null ? clip.length : 0.0f;
			if (length <= 0.0f)
			{
				return;
			}
			if (loop)
			{
				playTime %= length;
				if (playTime < 0.0f)
				{
					playTime += length;
				}
			}
			else if (playTime >= length || playTime < 0.0f)
			{
				Stop();
			}
		}
	}
}
