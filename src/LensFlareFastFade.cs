using UnityEngine;

#pragma warning disable 618
#pragma warning disable 168
#pragma warning disable 219

/// <summary>
/// Blacks out the lens flare on this object when it is well off screen or something on rayMask lies
/// between it and the main camera.
/// </summary>
public class LensFlareFastFade : MonoBehaviour 
{
	public LayerMask rayMask;
	public Transform lensFlareTransform;
	LensFlare lensFlare;
	Color defaultColour = Color.white;
	
	Camera gameCam;
	public float screenBuffer = 0.2f;
	
	void Awake () 
	{
		lensFlare = gameObject.GetComponent<LensFlare>();
		if(lensFlare == null)
		{
			// Without a LensFlare on this object the component stays disabled.
			enabled = false;
			return;
		}
		defaultColour = lensFlare.color;
	}
	
	void Update () 
	{
		gameCam = Camera.main;
		if(gameCam == null)
		{
			return;
		}
		
		Vector3 determinedLightPosRelativeToCam = (lensFlareTransform.position - gameCam.transform.position);
		float determinedLightPosRelativeToCamMags = determinedLightPosRelativeToCam.magnitude;

		Vector3 determinedLightPosViewPos = gameCam.WorldToViewportPoint(lensFlareTransform.position);
		
		// Viewport coordinates run 0..1 across the screen. With a screenBuffer of 0.2, the flare
		// stays lit until it is 20% of the view width or height past an edge.
		if(determinedLightPosViewPos.x > (1.0f + screenBuffer) || determinedLightPosViewPos.x < (0.0f - screenBuffer) || determinedLightPosViewPos.y < (0.0f - screenBuffer) || determinedLightPosViewPos.y > (1.0f + screenBuffer))
		{ // check if the flare is fully out of the camera view (with the buffer for partial fade out)
			lensFlare.color = Color.black;
		}
		else if(Physics.Raycast(gameCam.transform.position, determinedLightPosRelativeToCam.normalized, determinedLightPosRelativeToCamMags, rayMask.value) == true)
		{ // occlude any flares that are behind objects that are specified in the ray mask
			lensFlare.color = Color.black;
		}
		else
		{
			lensFlare.color = defaultColour;
		}		
	}
}
