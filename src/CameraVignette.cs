/*
 * Scales this object so its local x and z span the camera's visible width and height at the
 * object's depth. The camera comes from the assigned field, else the object found by
 * vignetteCameraTag, else Camera.main. Awake computes the inverse size once; in the editor it is
 * recomputed every LateUpdate so inspector edits take effect at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CameraVignette : MonoBehaviour {

	public Camera vignetteCamera;
	public Vector2 vignetteSize = Vector2.one;
	public string vignetteCameraTag = Constants.Tags.UICamera;
	//Calculated Vars
	Vector2 vignetteSizeHalfInverse;

	void SetValues() {
		if( vignetteCamera == null ) {
			InitialiseCamera();
		}

		Camera cam = vignetteCamera;
		if( cam == null ) {
			cam = Camera.main;
		}

		//Still couldn't find a camera
		if( cam != null && enabled ) {
			Vector3 scaleCamPos = cam.WorldToViewportPoint( transform.position );

			Vector3 middleLeft		= cam.ViewportToWorldPoint( new Vector3( 0, 0.5f, scaleCamPos.z ));
			Vector3 bottomMiddle	= cam.ViewportToWorldPoint( new Vector3( 0.5f, 0 , scaleCamPos.z  ));
			Vector3 bottomLeft		= cam.ViewportToWorldPoint( new Vector3( 0, 0 , scaleCamPos.z ));

			float halfHeight = Vector3.Distance( bottomLeft, middleLeft );
			float halfWidth = Vector3.Distance( bottomLeft, bottomMiddle );

			Vector3 newScale = Vector3.one;
			// halfWidth times 2/vignetteSize gives the full view width over the mesh size: a
			// 20-unit-wide view with vignetteSize.x 2 gives halfWidth 10, inverse 1, scale 10.
			newScale.x = halfWidth*vignetteSizeHalfInverse.x;
			newScale.z = halfHeight*vignetteSizeHalfInverse.y;
			transform.localScale = newScale;
		}
	}

	void SetInverse() {
		vignetteSizeHalfInverse = vignetteSize*0.5f;
		vignetteSizeHalfInverse.x = 1/vignetteSizeHalfInverse.x;
		vignetteSizeHalfInverse.y = 1/vignetteSizeHalfInverse.y;
	}

	void InitialiseCamera() {
		if( vignetteCamera == null && vignetteCameraTag != string.Empty ) {
			GameObject cameraObject = CachedUniqueTagObjectMap.GetObject( vignetteCameraTag );
			if( cameraObject != null ) {
				vignetteCamera = cameraObject.camera;
			}
		}
	}

	void Awake() {
		SetInverse();
		SetValues();
	}


	// Update is called once per frame
	void LateUpdate () {
		if( Application.isEditor ) {
			SetInverse();
		}
		SetValues();
	}
}
