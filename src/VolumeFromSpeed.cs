/*
 * Sets this object's AudioSource volume each frame from how far it moved since the last frame,
 * mapped between minVolume and maxVolume.
 */
using UnityEngine;

public class VolumeFromSpeed : MonoBehaviour {

	public float minVolume;
	public float maxVolume = 1;
	public float minVolumeSpeed;
	public float maxVolumeSpeed = 1;

	Vector3 oldPosition;

	// Use this for initialization
	void Start () {
		oldPosition = transform.position;
	}
	
	// Update is called once per frame
	void Update () {
		// Frames with zero deltaTime keep the previous volume and stored position.
		if( Time.deltaTime > 0 ) {
			float distance = Vector3.Distance( oldPosition, transform.position );

			// Distances at or beyond the speed bounds clamp to the min or max volume.
			float speedFraction = Mathf.InverseLerp( minVolumeSpeed, maxVolumeSpeed, distance );
			audio.volume = Mathf.Lerp( minVolume, maxVolume, speedFraction );

			oldPosition = transform.position;
		}
	}
}
