/*
 * Plays the menu track through a music controller found under the audio singleton, plus this
 * object's own sound; both lookups run once, on the first PlayMenuMusic call.
 */
using UnityEngine;

public class StartScreenMusic : MonoBehaviour 
{
	public AudioClip menuMusic;
	private	MMMusicController	musicController;
	
	private PlaySound playSound;
	
	private bool initialised;
	
	private void Initialise()
	{
		if(!initialised)
		{
			initialised = true;
			playSound = GetComponent<PlaySound>();
			musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MMMusicController>();
		}
	}
	
	public void PlayMenuMusic()
	{
		Initialise();
		musicController.CutToNewTrack(menuMusic,true,true);
		playSound.PlayAudioSourceDefault();
		musicController.AutoStartDefaultTrack(true);
	}
}
