using UnityEngine;

/// <summary>
/// Frees one hostage: swaps visuals, plays the free animation and sound, notifies listeners, and
/// can deactivate itself when the animation ends.
/// </summary>
public class HostageFree : MonoBehaviour
{
	
	public GameObject[] hostageRescuedListeners;
	public Vector3 resucedAwardMessageOffset = new Vector3(0, 2, 0);
	public AnimationClip freeAnimation;
	public GameObject rescuedAwardMessage;
	
	public GameObject killedMessage;
	public float freedSoundDelay = 2.0f;
	public AudioClip freedSound;
	public bool enableParticles = true;
	public bool disableAtAnimationEnd = true;
		
	// Dude might have been killed before we rescue him.
	private bool dead;
	
	private CharlieAnimation charlieAnimation;
	private Animation animationNode;
	private SharedParticleEmitter sharedParticleEmitter;
	public Transform volumeHack;
	
	// Support for mission reset, when we have loaded this hero already
	// during spawn into a scene, but the triggers will never happen
	// later on, we need to undo all the visual and UI items as if we
	// had.
	public GameObject hideObject;
	public GameObject showObject;
	
	/// <summary>
	/// Hides showObject so a hostage loaded during spawn starts in the unrescued look. Rescued()
	/// shows it again only if hideObject is also set.
	/// </summary>
	private void OnSpawn()
	{
		if (showObject != null)
		{
			showObject.SetActive(false);
		}
	}
	
	public void Awake()
	{
		charlieAnimation = GetComponent<CharlieAnimation>();
		animationNode = GetComponent<Animation>();
		sharedParticleEmitter = GetComponentInChildren<SharedParticleEmitter>();
	}
	
	private void PlayFreedSound()
	{
		if (audio != null && freedSound != null)
		{
			audio.clip = freedSound;
			audio.Play();
		}
	}

	public void Rescued()
	{
		// Called from HostageZone if the charlie takers are engaged with the hero to be rescued
		// so check if we are dead already.
		if (dead == true)
		{
			return;	
		}
		
		// volumeHack must be assigned, or this throws. Its local x position is used as the audio
		// volume.
		audio.volume = volumeHack.localPosition.x;
		
		if (hideObject != null && showObject != null)
		{
			hideObject.SetActive(false);
			showObject.SetActive(true);
		}
		
		// Invoked by method name after freedSoundDelay seconds, so renaming PlayFreedSound
		// silently drops the sound.
		Invoke("PlayFreedSound", freedSoundDelay);
		if (enableParticles)
		{
			sharedParticleEmitter.enabled = true;
		}

		// Add the clip if need be.
		if (animationNode[freeAnimation.name] == null)
		{
			// Registered under its own name so the CrossFade and length lookups below find it.
			animationNode.AddClip(freeAnimation, freeAnimation.name);
		}
		animationNode.CrossFade(freeAnimation.name);
		float duration = animationNode[freeAnimation.name].length;
		
		// Make us invincible, so we don't have to see enemies run away
		gameObject.SendMessage("Invincible", true, SendMessageOptions.DontRequireReceiver);
		
		// So the Charlie animation doesn't stomp the happy animations.
		charlieAnimation.enabled = false;
		
		// BroadcastMessage reaches this object and its children. The listener sends below require
		// a receiver, so each listener must be non-null and handle OnRescued.
		BroadcastMessage("OnRescued", SendMessageOptions.DontRequireReceiver);
		
		for(int i = 0; i < hostageRescuedListeners.Length; i++)
		{
			hostageRescuedListeners[i].SendMessage("OnRescued", gameObject);
		}
		
		if (rescuedAwardMessage != null)
		{
			// Spawn the message indicating experience/achievments earned
			ObjectPoolManager.InstantiatePooled(rescuedAwardMessage, transform.position + resucedAwardMessageOffset, Quaternion.identity);	
		}
		
		if (disableAtAnimationEnd)
		{
			// Uses the clip length read above. Renaming DeactivateMe breaks the Invoke.
			Invoke("DeactivateMe", duration);
		}
	}
	
	private void DeactivateMe()
	{
		gameObject.SetActive(false);
	}
	
	// Message from the health component
	private void OnKill(bool gameOver)
	{
		// Stops the animation components so they no longer drive this hostage after death.
		charlieAnimation.enabled = false;
		
		// Clear current animations on the Hostage.
		animationNode.Stop();
		animationNode.enabled = false;
				
		// This gets triggered during level transition,
		// we might be destroyed before we can actually spawn
		// the message, so guard against it.
		if (killedMessage != null)
		{
			// Reuse some of the same fields.
			ObjectPoolManager.InstantiatePooled(killedMessage, transform.position + resucedAwardMessageOffset, Quaternion.identity);
		}
	}
}
