/*
 * Sets the local rotation from per-axis curves of the camera's aspect ratio. The curves are
 * evaluated in Start and LateUpdate, but only when the aspect has moved by more than 0.01 since
 * the last pass.
 */
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219

[ExecuteInEditMode]
public class RotationFromAspect : MonoBehaviour
{
	public AnimationCurve aspectToX;
	public AnimationCurve aspectToY;
	public AnimationCurve aspectToZ;
	
	private float lastAspect;
	public Camera overrideCamera = null;
	private bool valuesSet = false;
		
	public bool autoDisable = true; //disable on iPhone
	
	public void SetValues()
	{	
		if(overrideCamera == null) 
		{
			overrideCamera = Camera.main;
		}
		if(overrideCamera == null)
		{
			return;
		}
		if(valuesSet == true && lastAspect <= overrideCamera.aspect + 0.01f && lastAspect >= overrideCamera.aspect - 0.01f)
		{
			return;
		}
		
		valuesSet = true;
		lastAspect = overrideCamera.aspect;
		
		// Unset curves keep the current local Euler angle on that axis.
		Vector3 newLocalEulerAngles = transform.localRotation.eulerAngles;

		if(aspectToX != null)
		{
			newLocalEulerAngles.x	= aspectToX.Evaluate(lastAspect);
		}
		if(aspectToY != null)
		{
			newLocalEulerAngles.y	= aspectToY.Evaluate(lastAspect);
		}
		if(aspectToZ != null)
		{
			newLocalEulerAngles.z	= aspectToZ.Evaluate(lastAspect);
		}
		
		Quaternion newLocalRotation 	= Quaternion.identity;
		newLocalRotation.eulerAngles 	= newLocalEulerAngles;

		transform.localRotation = newLocalRotation;
		
		// With autoDisable set, an iPhone player outside the editor stops these checks after one
		// evaluation.
		if(Application.isPlaying == true && Application.isEditor == false && autoDisable == true && Application.platform == RuntimePlatform.IPhonePlayer)
		{
			enabled = false;
		}
	}
	
	void Start()
	{
		SetValues();
	}
	
	void LateUpdate()
	{
		SetValues();
	}
	
	void OnDrawGizmos()
	{	
		// Clearing valuesSet forces a fresh evaluation whenever the editor draws gizmos, even if
		// the aspect is unchanged.
		valuesSet = false;
		SetValues();
	}
}
