/*
 * Bundles a camera's field of view and orthographic size into one serializable value that can be
 * read from a camera, copied, or applied back.
 */
using UnityEngine;

[System.Serializable]
public struct CameraSettings {
	public float fieldOfView;
	public float orthographicSize;

	public void SetFromCamera( Camera cam ) {
		fieldOfView = cam.fieldOfView;
		orthographicSize = cam.orthographicSize;
	}

	public void SetOnCamera( Camera cam ) {
		cam.fieldOfView = fieldOfView;
		cam.orthographicSize = orthographicSize;
	}

	public void CopyFrom( CameraSettings other ) {
		fieldOfView = other.fieldOfView;
		orthographicSize = other.orthographicSize;
	}

}
