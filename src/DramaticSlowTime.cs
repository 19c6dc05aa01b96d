/*
 * Registers for post-load to fetch the camera animation and temp-focus component by tag. After
 * delay seconds from Start, focuses the camera on the focus objects, blends the time scale toward
 * the target, schedules the return to default speed and optionally crossfades a camera clip.
 */
using UnityEngine;


public class DramaticSlowTime : MonoBehaviour
{
	TempFocus	cameraTempFocus; 
	Animation	cameraAnimation;

    
    public GameObject[] focusObjects;
    public bool dramaticDeath;
    public AnimationClip dramaticCameraAnimation;
	SlowTimeController slowTimeController;

    public float delay;
    public float dramaticSlowTime = 0.7f;
    public float timeScaleTarget = 0.35f;
    public float timeScaleBlendTime = 0.2f;
	
	void Awake ()
	{
		InitialisationController.RegisterPostLoadMessageObject ( OnPostLoad );
	}
	
	void OnDestroy()
	{
		// Unregistering keeps the controller from calling OnPostLoad on a destroyed object.
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		cameraAnimation = CachedUniqueTagObjectMap.GetObject("CameraMovement").animation;
		cameraTempFocus = CachedUniqueTagObjectMap.GetObject("TempFocus").GetComponent<TempFocus>();
	}
    
	void Start ()
	{
		Invoke("SlowTime", delay);
	}

    void SlowTime()
    {
		slowTimeController = SlowTimeController.GetInstance();
		// With no focus objects nothing happens at all, including the slow-down.
		if (focusObjects != null && focusObjects.Length > 0)
		{
			cameraTempFocus.StartTempFocus(2.0f, 0.4f, focusObjects);
			slowTimeController.SetTargetTimeScale(timeScaleTarget, timeScaleBlendTime);
	    
			// Scheduled on the controller, so its SpeedTimeDefault runs after dramaticSlowTime
			// seconds. Invoke counts in scaled time, so the wait is longer in real time while
			// slowed.
			slowTimeController.Invoke("SpeedTimeDefault", dramaticSlowTime);
	        
			if(dramaticCameraAnimation != null)
			{
				cameraAnimation.CrossFade(dramaticCameraAnimation.name);
			}
		}
    }
}
