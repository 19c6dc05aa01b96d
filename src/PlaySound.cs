using UnityEngine;

/// <summary>
/// Plays the object's audio source with the clip it was set up with.
/// </summary>
public class PlaySound : MonoBehaviour
{
	public void PlayAudioSourceDefault()
	{
		audio.Play();
	}
}
