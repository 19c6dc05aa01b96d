/*
 * Sends music changes to the MMMusicController found under the audio controller singleton. That
 * lookup happens in Start, so every public method needs Start to have run first. TriggerMusicCue
 * queues an intro, an optional second intro at the end of the loop, and a default loop, then
 * switches default auto-start on. WorldCompleteMusic and FadeMusic switch it off.
 */
using UnityEngine;

public class MusicCue : MonoBehaviour {
	
	public AudioClip musicIntro;
	public bool oneShotIntro;
	public AudioClip musicIntro2;
	public AudioClip musicLoop;
	public AudioClip themeMusicLeadIn;
	public AudioClip themeMusicLoop;
	
	private MMMusicController musicController;
	
	public void Start()
	{
		// GetComponentInChildren returns null if no such child exists, and every later call here
		// would then fail.
		musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MMMusicController>();
	}
	
	public void WorldCompleteMusic () 
	{
		if( themeMusicLeadIn != null )
		{
			// The lead-in plays at once, and the theme loop waits for the end of the current loop.
			musicController.StopAndPlayOneShot( themeMusicLeadIn, 0.0f );
		}
		
		if( themeMusicLoop != null )
		{
			musicController.CutToNewTrackEndOfLoop( themeMusicLoop, true );
		}
		
		musicController.AutoStartDefaultTrack( false );
	}
	
	public void FadeMusic()
	{
		musicController.FadeOut();
		musicController.AutoStartDefaultTrack(false);
	}

	public void TriggerMusicCue () 
	{
		if( musicIntro != null )
		{
			// oneShotIntro chooses a one-shot play over cutting to the intro as a non-looping
			// track.
			if(oneShotIntro)
			{
				musicController.StopAndPlayOneShot( musicIntro, 0.0f );
			}
			else
			{
				musicController.CutToNewTrack( musicIntro, false );
			}
		}

		if( musicIntro2 != null )
		{
			musicController.CutToNewTrackEndOfLoop( musicIntro2, false );
		}

		if( musicLoop != null )
		{
			// The loop is only stored as the default track; AutoStartDefaultTrack(true) then lets
			// it start after the intros.
			musicController.SetDefaultTrack( musicLoop );
		}
		
		musicController.AutoStartDefaultTrack( true );
	}
	
	public void ResetDefaultMusicTrack()
    {
		musicController.ResetDefaultTrackFromLevelData();
		musicController.FadeInDefaultTrack();
	}
	
	public void CutToNewTrackEndOfLoop(AudioClip newTrack, bool loop)
    {
		musicController.CutToNewTrackEndOfLoop(newTrack, loop);
	}
}
