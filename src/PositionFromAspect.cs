/*
 * Sets the local position from curves keyed on the camera's aspect ratio. It uses Camera.main
 * unless a camera is assigned, and evaluates again only when the aspect moves by more than 0.01.
 */
using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219

[ExecuteInEditMode]
public class PositionFromAspect : MonoBehaviour
{
	public AnimationCurve aspectToX;
	public AnimationCurve aspectToY;
	public AnimationCurve aspectToZ;
	
	private float lastAspect;
	public Camera overrideCamera = null;
	private bool valuesSet = false;
	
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
		
		Vector3 transLocalPos = transform.localPosition;
		
		// A null curve leaves that axis at its current local value.
		if(aspectToX != null)
		{
			transLocalPos.x	= aspectToX.Evaluate(lastAspect);
		}
		if(aspectToY != null)
		{
			transLocalPos.y	= aspectToY.Evaluate(lastAspect);
		}
		if(aspectToZ != null)
		{
			transLocalPos.z	= aspectToZ.Evaluate(lastAspect);
		}
		
		transform.localPosition = transLocalPos;
		
		// On an iPhone player outside the editor, the component switches off after its first
		// evaluation, so LateUpdate stops checking again.
		if(Application.isPlaying == true && Application.isEditor == false && Application.platform == RuntimePlatform.IPhonePlayer)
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
}
