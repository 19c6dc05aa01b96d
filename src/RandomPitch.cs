/*
 * Subscribes in Awake to the assigned or sibling SoundTrigger and sets its source's pitch from
 * pitchRange.RandomRange() before each play, unsubscribing on destroy.
 */
using UnityEngine;

public class RandomPitch : MonoBehaviour {

	public SoundTrigger trigger;
	public MinMaxValue pitchRange = new MinMaxValue(1, 1);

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
		source.source.pitch = pitchRange.RandomRange();
	}
}
