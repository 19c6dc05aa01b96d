/*
 * Plays its AudioSource on request, first raising onModifySound so attached components such as
 * RandomClip or RandomPitch can adjust the source; collision triggers also raise
 * onModifySoundCollision. playType picks Play, which restarts the source, or PlayOneShot, which
 * layers the clip at AudioListener.volume.
 */
using UnityEngine;

public class SoundTrigger : MonoBehaviour {

	public AudioSource source;
	public PlayType playType;
	public System.Action<SoundTrigger> onModifySound = null;
	public System.Action<SoundTrigger,Collision> onModifySoundCollision = null;

	public enum PlayType {
		Play,
		PlayOneShot
	}

	void Awake () {
		if( source == null ) {
			source = audio;
		}
	}

	void ModifySoundSource() {
		if( onModifySound != null ) {
			onModifySound( this );
		}
	}

	/// <summary>
	/// The plain event runs first, so collision handlers like VolumeFromCollision act after clip or
	/// pitch changes.
	/// </summary>
	void ModifySoundSource( Collision collision ) {
		if( onModifySound != null ) {
			onModifySound( this );
		}
		if( onModifySoundCollision != null ) {
			onModifySoundCollision( this, collision );
		}
	}

	public void OnTrigger() {
		ModifySoundSource();
		if( playType == PlayType.Play ) {
			source.Play();
		} else {
			source.PlayOneShot( source.clip, AudioListener.volume );
		}
	}

	public void OnTriggerCollision( Collision collision ) {
		ModifySoundSource( collision );
		if( playType == PlayType.Play ) {
			source.Play();
		} else {
			source.PlayOneShot( source.clip, AudioListener.volume );
		}
	}

	/// <summary>
	/// Play and PlayOneShot ignore playType and raise only onModifySound.
	/// </summary>
	public void Play() {
		ModifySoundSource();
		source.Play();
	}

	public void PlayOneShot() {
		ModifySoundSource();
		source.PlayOneShot( source.clip, AudioListener.volume );
	}
}
