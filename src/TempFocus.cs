/*
 * Points a FollowXYZs follower at given objects for a while, then blends this transform back to
 * its local origin.
 */
using UnityEngine;

public class TempFocus : MonoBehaviour
{
	private Transform 	originalParent;
	private float blendTime = 0.0f;
	private FollowXYZs 	follow = null;
	
	void Awake()
	{
		follow = GetComponent<FollowXYZs>();
	}
	
	void Start ()
	{
		follow.enabled = false;
	}

	public void StartTempFocus(float totalTime, float blendTime, params GameObject[] focusOn)
	{
		// Cancels any pending end, so a new call replaces the running focus.
		CancelInvoke("FocusOff");
		this.blendTime = blendTime;
		if(originalParent == null)
		{
			originalParent = this.transform.parent;
		}
		follow.enabled = true;
		follow.followObjects = focusOn;
		// Keeps 85% of the current z distance to the targets' average position.
		follow.Offset = new Vector3(0.0f, 0.0f, (transform.position.z - follow.GetAveragePosition().z) * 0.85f);
		// Ends the follow early enough to leave room for blending; a total of 5 with a blend of 1
		// calls FocusOff after 3 seconds.
		Invoke("FocusOff", totalTime - blendTime * 2);
	}
	
	void FocusOff()
	{
		follow.enabled = false;
		StartCoroutine(BlendPosition.BlendNodeToTargetLocal(transform, Vector3.zero, Quaternion.identity, blendTime));
	}
}
