/*
 * Sets a SoundTrigger's volume from collision impact, mapped through impactForceRange.
 */
using UnityEngine;

public class VolumeFromCollision : MonoBehaviour {

	public SoundTrigger trigger;
	public bool debug;

	public MinMaxValue impactForceRange = new MinMaxValue(1,1);

	// Use this for initialization
	void Awake () {
		if( trigger == null ) {
			trigger = GetComponent<SoundTrigger>();
		}
		trigger.onModifySoundCollision += ModifySoundSource;
	}

	void OnDestroy() {
		trigger.onModifySoundCollision -= ModifySoundSource;
	}

	void ModifySoundSource( SoundTrigger source, Collision collision ) {
		float impactForce = collision.relativeVelocity.magnitude;
		// Scaling by the absolute cosine keeps only the head-on part: 10 m/s at 60 degrees to the
		// normal gives 5.
		impactForce *= Mathf.Abs( Vector3.Dot( collision.contacts[0].normal, collision.relativeVelocity.normalized ));

		// InverseLerp clamps to 0..1: with range 2 to 12, a force of 5 gives volume 0.3.
		float vol = Mathf.InverseLerp( impactForceRange.Min, impactForceRange.Max, impactForce );
		if( debug ) {
			Debug.Log( "impactForce "+impactForce );
			Debug.Log( "volume "+vol );
		}
		source.source.volume = vol;
	}
}
