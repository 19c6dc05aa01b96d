/*
 * Plays the impact clip on the assigned AudioSource, or on its own if none is set. Trigger entry
 * plays it at full volume; a collision scales the volume by relative speed. Both are multiplied by
 * the listener's global volume.
 */
using UnityEngine;

public class ImpactSound : MonoBehaviour 
{
	public float minVolumeImpactForce;
	public float maxVolumeImpactForce;
	public AudioClip impactSound;
	public AudioSource audioNode;
	
	private void Start()
	{
		if(audioNode == null)
		{
			audioNode = audio;	
		}
	}
	
	private void PlaySound(float volume)
	{
		if (audioNode != null)
		{
			audioNode.PlayOneShot(impactSound, (volume * AudioListener.volume));
		}
	}

	private void OnTriggerEnter(Collider otherCollider)
	{
		PlaySound(1);
	}
	
	private void  OnCollisionEnter(Collision collision)
	{
		float impulse = collision.relativeVelocity.magnitude;
			
		float volume = 0;
		if(impulse > minVolumeImpactForce)
		{
			if(impulse > maxVolumeImpactForce)
			{
				volume = 1.0f;
			}
			else
			{
				// This is a linear ramp. With min 2 and max 10, a speed of 6 gives (6-2)/8 = 0.5,
				// while a speed at or below min leaves the volume at 0.
				volume = (impulse - minVolumeImpactForce) / (maxVolumeImpactForce - minVolumeImpactForce);
			}
		}
			
		PlaySound(volume);
	}
}
