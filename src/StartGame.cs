/*
 * OnStartGame cross-fades this object's animation, enables and restarts hero movement, then starts
 * the music.
 */
using UnityEngine;

public class StartGame : MonoBehaviour 
{
	public AnimationClip startGameAnimamtion;
	public PlayerMovement heroMovement;
	
	public AudioSource musicSource;
	
	private void OnStartGame()
	{
		animation.CrossFade( startGameAnimamtion.name );
		
		heroMovement.enabled = true;
		heroMovement.Start();
		musicSource.Play();
	}
}
