/*
 * Lets this object's AudioSource keep playing while the AudioListener is paused, then disables
 * itself.
 */
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219


public class PausedSoundListener : MonoBehaviour 
{
	void Awake ()
	{
		audio.ignoreListenerPause = true;
		enabled = false;
	}
}
