/*
 * Stores an inspector-editable minimum and maximum aspect ratio, 5:4 to 16:9 by default.
 */
using UnityEngine;

public class ClampCameraAspect : MonoBehaviour {

	public float maxAspect = 16f/9f;
	public float minAspect = 5f/4f;
}
