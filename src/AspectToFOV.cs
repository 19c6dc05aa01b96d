/*
 * Sets the camera's field of view and orthographic size from curves keyed by aspect ratio,
 * rechecked every frame; on iPhone players with autoDisable it applies once in Start and then
 * disables itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AspectToFOV : MonoBehaviour {

	public AnimationCurve aspectToFOV;
	public AnimationCurve aspectToSize;

	float lastAspect;
	public bool autoDisable = true;

	public void SetValues() {
		//So that it works in the editor
		if( lastAspect > camera.aspect + 0.01f || lastAspect < camera.aspect - 0.01f ) {
			lastAspect = camera.aspect;
			if( aspectToFOV != null ) {
				camera.fieldOfView = aspectToFOV.Evaluate( lastAspect );
			}
			if( aspectToSize != null ) {
				camera.orthographicSize = aspectToSize.Evaluate( lastAspect );
			}
		}
	}
	
	// Use this for initialization
	void Start () {
		SetValues();
		if( Application.isPlaying && ! Application.isEditor && autoDisable && Application.platform == RuntimePlatform.IPhonePlayer ) {
			enabled = false;
		}
	}

	void OnApplicationFocus( bool focus ) {
		// Zeroing lastAspect forces the next check to reapply the curves.
		lastAspect = 0;
	}

	// Update is called once per frame
	void Update () {
		SetValues();
	}
}
