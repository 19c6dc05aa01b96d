/*
 * Swaps in a random clip from audioClips before each play of the linked SoundTrigger.
 */
using UnityEngine;

public class RandomClip : MonoBehaviour {

	public AudioClip[] audioClips;
	public SoundTrigger trigger;

	// Use this for initialization
	void Awake () {
		if( trigger == null ) {
			trigger = GetComponent<SoundTrigger>();
		}
		trigger.onModifySound += ModifySoundSource;
	}

	void OnDestroy() {
		trigger.onModifySound -= ModifySoundSource;
	}

	void ModifySoundSource( SoundTrigger source ) {
		if( audioClips.Length == 0 ) return;

		// The non-negative draw modulo Length always lands in range; with 3 clips a draw of 7
		// picks index 1.
		source.source.clip = audioClips[ UnityEngine.Random.Range( 0, int.MaxValue)%audioClips.Length ];
	}
}
