using UnityEngine;

/// <summary>
/// Blends Time.timeScale to a target over a time in real seconds, so the blend is not slowed by
/// itself. The most recent Awake becomes the instance.
/// </summary>
public class SlowTimeController : MonoBehaviour
{
	private static SlowTimeController slowTimeControllerInstance;
	
	private const float defaultTimeScale = 1.0f;
	
	private float startTimeScale = defaultTimeScale;
	private float targetTimeScale = defaultTimeScale;
	private float blendStartTime;
	private float blendTime;
	private bool blending = false;
	
	public static SlowTimeController GetInstance()
	{
		return slowTimeControllerInstance;
	}
	
	void Awake()
	{
		slowTimeControllerInstance = this;
	}
	
	public void SetTargetTimeScale(float target, float newBlendTime)
	{
		startTimeScale = Time.timeScale;
		targetTimeScale = target;
		blendStartTime = Time.realtimeSinceStartup;
		blendTime = newBlendTime;
		blending = true;
	}
	
	/// <summary>
	/// Blends back to normal speed over the last blend time. Called by Invoke, which counts scaled
	/// time.
	/// </summary>
	void SpeedTimeDefault()
	{
		SetTargetTimeScale(defaultTimeScale, blendTime);
	}
	
	/// <summary>
	/// Time.timeScale is only written while blending, so a pause set after a blend is left alone.
	/// </summary>
	void Update()
	{
		if (blending)
		{
			float t = blendTime > 0.0f ? (Time.realtimeSinceStartup - blendStartTime) / blendTime : 1.0f;
			Time.timeScale = Mathf.Lerp(startTimeScale, targetTimeScale, t);
			blending = t < 1.0f;
		}
	}
}
