/*
 * Plays background music on musicSource and one-shot clips on oneShotSoundSource, with fades run
 * by a small state machine. Public calls set nextTrack, loopNext and fade lengths, then either cut
 * at once through CutToNextTrack, schedule a change with Invoke, or set fadeState; Update advances
 * fadeScale each frame and SetMusicVolume pushes it into both sources. nextInternalFadeInLength
 * carries a one-time fade length into the next fade-in, then reverts to fadeInLength. The first
 * instance to Awake becomes the static instance and later ones destroy their object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MusicController : MonoBehaviour {

	public AudioClip defaultTrack = null;

	[SerializeField]
	public AudioSource musicSource = null;
	public AudioSource oneShotSoundSource = null;

	private const float MUSIC_VOLUME_SCALE = 0.5f;

	public float fadeOutLength = 5.0f;
	public float startLevelFadeOutDelay = 10.0f;
	public float fadeInLength = 0.0f;
	private float internalFadeInLength = 0.0f;
	private float internalFadeOutLength = 0.0f;
	private AudioClip nextTrack = null;
	private float nextInternalFadeInLength = 0.0f;
	private bool musicMuted = false;
	/// <summary>
	/// FadeOutIn fades the current track out, then Update cuts to nextTrack and switches to FadeIn.
	/// </summary>
	private enum FadeState {
		None,
		FadeOut,
		FadeIn,
		FadeOutIn
	}

	public AudioClip[] ignoreActivatedClips = null;
	List<AudioClip> ignoreActivatedList = new List<AudioClip>(5);

	bool activated = true;
	public bool Activated {
		get {
			return activated;
		}
		// Deactivating stops the music and Update then does nothing; reactivating restarts nothing
		// here, leaving Update's fallback to bring back the default track. While active, the
		// one-shot source ignores AudioListener.volume.
		set {
			activated = value;
			leaderboardsActivated = false;
			if (! activated) {
				musicSource.Stop ();
			}

			if (oneShotSoundSource != null) {
				oneShotSoundSource.ignoreListenerVolume = activated;
			}
		}
	}

	public float MusicVolume {
		set {
			musicVolume = value;
			SetMusicVolume ();
		}
	}

	FadeState fadeState = FadeState.None;

	bool loopNext = true;

	float musicVolume = 1.0f;

	float fadeScale = 1.0f;

	bool leaderboardsActivated = false;

	bool autoStartDefaultTrack = true;

	void OnEnable() {
	}

	static MusicController musicControllerInstance = null;

	void Awake() {
		if( musicControllerInstance == null ) {
			if( ignoreActivatedClips != null && ignoreActivatedClips.Length > 0 ) {
				ignoreActivatedList.AddRange( ignoreActivatedClips );
			}

			if( musicSource == null ) {
				musicSource = audio;
			}

			if( defaultTrack != null ) {
				musicSource.clip = defaultTrack;
				PlayMusic();
			}
			internalFadeInLength = fadeInLength;
			internalFadeOutLength = fadeOutLength;
			musicControllerInstance = this;
			InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
			// Both sources ignore AudioListener.volume so SetMusicVolume alone sets their
			// loudness; oneShotSoundSource must be assigned here.
			musicSource.ignoreListenerVolume = oneShotSoundSource.ignoreListenerVolume = true;
			SetMusicVolume();
		} else {
			DestroyImmediate( gameObject );
		}
	}

	void OnDestroy() {
		InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
	}

	private void OniPodPlaybackStateChanged(bool iPodPlaying)
	{
	}

	bool CanPlayMusic() {
		// Clips listed in ignoreActivatedClips may start even while deactivated.
		return musicSource.enabled && (activated || ignoreActivatedList.Contains( musicSource.clip ));
	}

	bool CanPlayOneShotMusic() {
		return activated || ignoreActivatedList.Contains( oneShotSoundSource.clip );
	}

	void PlayMusic() {
		if( CanPlayMusic() ) {
			musicSource.Play();
		}
	}

	void OnPostLoad() {
		if( musicControllerInstance == this ) {
			autoStartDefaultTrack = true;
			leaderboardsActivated = false;
		}
	}

	public void PlayDefaultTrack() {
		CutToNewTrack( defaultTrack, true );
	}

	public void FadeInDefaultTrackImediate() {
		// Silencing and clearing the clip lets FadeInNextTrack start the default track from zero
		// instead of fading out the current one, unless a one-shot is still playing.
		fadeScale = 0;
		musicSource.Stop();
		musicSource.clip = null;
		FadeInNewTrack( defaultTrack, true );
	}

	public void SetDefaultTrack( AudioClip newTrack ) {
		defaultTrack = newTrack;
	}

	public void FadeInDefaultTrack() {
		FadeInNewTrack( defaultTrack, true );
	}

	public void StopAndPlayOneShot( AudioClip newTrack, float resumeFadeLength ) {
        // Muting rather than stopping keeps the music source running under the one-shot;
        // ResumeTrack is scheduled for the clip's length and resumeFadeLength becomes its fade-in
        // time, so newTrack must not be null.
        MuteMusic();
		CancelInvoke();
		oneShotSoundSource.clip = newTrack;
		oneShotSoundSource.Play();
		SetMusicVolume();
		nextInternalFadeInLength = resumeFadeLength;
		Invoke("ResumeTrack", newTrack.length);
	}

    private void MuteMusic() {
        musicMuted = true;
        musicSource.mute = true;
    }

    private void UnMuteMusic() {
        musicMuted = false;
        musicSource.mute = musicMuted;
    }

	/// <summary>
	/// Because the muted source kept playing, music returns at its current position, fading up from
	/// silence over the length stored by StopAndPlayOneShot.
	/// </summary>
	public void ResumeTrack() {
		fadeState = FadeState.FadeIn;
		fadeScale = 0;
		SetMusicVolume();
        UnMuteMusic();
		internalFadeInLength = nextInternalFadeInLength;
		nextInternalFadeInLength = fadeInLength;
	}

	public void FadeInNewTrackDelayed( AudioClip newTrack, float delay, bool loop ) {
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;
		Invoke("FadeInNextTrack", delay );
	}

	public void FadeInNewTrack( AudioClip newTrack, bool loop ) {
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;
		FadeInNextTrack();
	}

	void FadeInNextTrack() {
		CancelInvoke();

		// Starts at once when neither source is busy, including after a completed fade-out, since
		// that clears the clip.
		if( ( musicSource.clip == null || ! musicSource.isPlaying ) && ( oneShotSoundSource.clip == null || ! oneShotSoundSource.isPlaying ) ) {
			musicSource.clip = nextTrack;
			musicSource.loop = loopNext;
			PlayMusic();
			fadeState = FadeState.FadeIn;
			fadeScale = 0;
			nextTrack = null;
		} else {
			// A different clip, or any playing one-shot, triggers fade-out-then-cut; the same clip
			// keeps playing and only its loop flag may change.
			if( oneShotSoundSource.isPlaying || musicSource.clip != nextTrack ) {
				fadeState = FadeState.FadeOutIn;
			} else if( musicSource.loop != loopNext ) {
				musicSource.loop = loopNext;
			}
		}

		internalFadeInLength = nextInternalFadeInLength;
		nextInternalFadeInLength = fadeInLength;
		internalFadeOutLength = fadeOutLength;
		// The fade-out is capped at the time left in the playing clip: fadeOutLength 5 with 2 s
		// left gives a 2 s fade.
		if( fadeState == FadeState.FadeOutIn ) {
			//need to figure out how long I have to do the fade out
			if( oneShotSoundSource.isPlaying && oneShotSoundSource.clip != null ) {
				internalFadeOutLength = Mathf.Min( internalFadeOutLength, oneShotSoundSource.clip.length - oneShotSoundSource.time );
			} else if( musicSource.clip != null && musicSource.isPlaying ) {
				internalFadeOutLength = Mathf.Min( internalFadeOutLength, musicSource.clip.length - musicSource.time );
			}
		}
	}

	public void CutToNewTrack( AudioClip newTrack, bool loop ) {
		CutToNewTrack( newTrack, loop, false );
	}

	public void CutToNewTrack( AudioClip newTrack, bool loop, bool ignoreIfTrackIsAlreadyPlaying ) {
		// Skips only when asked and the same clip is loaded unmuted; a muted source is replaced
		// and unmuted even with the same clip.
		if( newTrack == musicSource.clip && ! musicMuted && ignoreIfTrackIsAlreadyPlaying ) return;

		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;

		CutToNextTrack();
	}

	void CutToNextTrack() {
		// The source stops even when nextTrack is null, leaving silence; otherwise the new track
		// plays at full volume with fades cleared.
		musicSource.Stop();

		if( nextTrack != null ) {
            UnMuteMusic();
			musicSource.clip = nextTrack;
			musicSource.loop = loopNext;
			PlayMusic();
			fadeScale = 1;
			fadeState = FadeState.None;
			SetMusicVolume();
			nextTrack = null;
		}
	}

	public void FadeIn( AudioClip newTrack ) {
		fadeState = FadeState.FadeIn;
		musicSource.Stop();

		// The loop flag is whatever the previous call left in loopNext, and a null newTrack leaves
		// the source stopped.
		internalFadeInLength = nextInternalFadeInLength;
		nextInternalFadeInLength = fadeInLength;

		if( newTrack != null ) {
			musicSource.clip = newTrack;
			musicSource.loop = loopNext;
			PlayMusic();
			fadeScale = 0;
		}
	}

	public void LeaderboardsActivated( bool leaderboardsActive ) {
		leaderboardsActivated = leaderboardsActive;
	}

	public void AutoStartDefaultTrack( bool autoStart ) {
		autoStartDefaultTrack = autoStart;
	}

	public void FadeOut() {
		fadeState = FadeState.FadeOut;
		nextTrack = null;
		internalFadeOutLength = fadeOutLength;
	}

	public void FadeInDefaultTrackEndOfLoop( float fadeLegnth ) {
		nextTrack = defaultTrack;
		loopNext = true;
		nextInternalFadeInLength = fadeLegnth;

		float delay = 0;
		if( musicSource.clip != null && musicSource.isPlaying ) {
			// Delay is the time left in the current clip, so a 60 s clip at 45 s waits 15 s; with
			// nothing playing it fires at once.
			delay = musicSource.clip.length - musicSource.time;
		}

		Invoke( "FadeInDefaultTrackImediate", delay );
	}

	public void CutToDefaultTrackEndOfLoop() {
		nextTrack = defaultTrack;
		loopNext = true;

		float delay = 0;
		if( musicSource.clip != null && musicSource.isPlaying ) {
			delay = musicSource.clip.length - musicSource.time;
		}
		// StopAllCoroutines keeps a single realtime countdown pending.
		StopAllCoroutines();
		//Using real time because we want the music to continue playing during the KK Freeze Frame when the game is finished
		StartCoroutine( InvokeRealtime( "PlayDefaultTrack", delay ) );
	}

	//Invoke() doesn't work with realtime and we want to play the end game music even when the game is finished and the timescale is 0, so we use this for now...
	IEnumerator InvokeRealtime(string function, float delay) {
		// Counts real time down frame by frame, then calls PlayDefaultTrack by message.
		while( delay > 0 ) {
			delay -= DeltaRealtime.deltaRealtime;
			yield return null;
		}
		SendMessage("PlayDefaultTrack");
	}

	public void CutToNewTrackEndOfLoop( AudioClip newTrack, bool loop ) {
		CancelInvoke();
		nextTrack = newTrack;
		loopNext = loop;

		float delay = 0.0f;
		// A muted source is skipped so the wait follows a one-shot started by StopAndPlayOneShot.
		if (musicSource.clip != null && musicSource.isPlaying && ! musicMuted) {
			delay = musicSource.clip.length - musicSource.time;
		} else if (oneShotSoundSource.clip != null && oneShotSoundSource.isPlaying) {
			delay = oneShotSoundSource.clip.length - oneShotSoundSource.time;
		}

		Invoke("CutToNextTrack", delay);
	}

	void Update() {
		// Fades freeze while paused or deactivated.
		if( PauseGameControl.Paused || ! activated ) return;

		if( fadeState == FadeState.FadeOutIn ) {
			if( InternalFadeOut() ) {
				CutToNextTrack();
				fadeState = FadeState.FadeIn;
			}
			SetMusicVolume();
		}

		if( fadeState == FadeState.FadeOut ) {
			if( InternalFadeOut() ) {
				fadeState = FadeState.None;
				if( autoStartDefaultTrack && !leaderboardsActivated) {
					FadeInDefaultTrack();
				}
			}
			SetMusicVolume();
		} if( fadeState == FadeState.FadeIn ) {
			if( InternalFadeIn() ) {
				fadeState = FadeState.None;
			}
			SetMusicVolume();
		}

		//Main display track finished, need to play default track
		if( !musicSource.isPlaying && defaultTrack != null && autoStartDefaultTrack && !leaderboardsActivated ) {
			if( nextTrack == null || ! IsInvoking( "CutToNextTrack" ) ) {
				FadeInDefaultTrack();
			}
		}
	}

	void SetMusicVolume() {
		// fadeScale 0.5 with musicVolume 0.8 gives 0.5 * 0.8 * 0.5 = 0.2.
		musicSource.volume = fadeScale * musicVolume * MUSIC_VOLUME_SCALE;

		float oneShotVolume = fadeScale * musicVolume * MUSIC_VOLUME_SCALE;
		// A deactivated controller still plays allowed one-shot clips, at the volume from
		// AudioVolumeControl.
		if (! Activated && CanPlayOneShotMusic()) {
			oneShotVolume = AudioVolumeControl.GetInstance().GetVolume();
		}
		oneShotSoundSource.volume = oneShotVolume;
	}

	bool InternalFadeIn() {
		if( internalFadeInLength > 0 ) {
			// Rises by frame time over fade length: a 2 s fade at 60 fps adds about 0.0083 per
			// frame; a zero length completes at once.
			fadeScale += Time.deltaTime/internalFadeInLength;
		} else {
			fadeScale = 1;
		}

		if( fadeScale >= 1 ) {
			fadeScale = 1;
			return true;
		}
		return false;
	}

	bool InternalFadeOut() {
		if( internalFadeOutLength > 0 ) {
			fadeScale -= Time.deltaTime/internalFadeOutLength;
		} else {
			fadeScale = 0;
		}

		// On reaching silence the clip is stopped and cleared and fadeScale reset to 1 before
		// reporting completion.
		if( fadeScale <= 0 ) {
			fadeScale = 1;
			musicSource.Stop();
			musicSource.clip = null;
			return true;
		}
		return false;

	}
}
