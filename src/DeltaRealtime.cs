/*
 * Publishes per-frame timing values as statics for other code. These are the unscaled real-time
 * delta since the previous Update, a capped copy of it, real time since the last level load, the
 * reciprocals of the scaled and fixed time steps, and a count of FixedUpdate calls.
 */
using UnityEngine;

public class DeltaRealtime : MonoBehaviour 
{
	private const float cappedRealtDeltaMax = 0.0333f;
	public static float deltaRealtime = 0;
	public static float deltaRealtimeCapped = 0;
	public static float realtimeSinceLevelLoad = 0;
	public static float levelLoadedTime = 0;
	
	float lastTime = 0;
	bool wasLongFrame;
	
	public static float inverseDeltaTime = 1.0f;
	public static float inverseFixedDeltaTime = 1.0f;
	
	void Awake()
	{
		lastTime = 0;
		deltaRealtime = 0;
		fixedFrameCount =0;
	}

	void Start () {
		wasLongFrame = false;		
	}
	
	void OnLevelWasLoaded (int index)
	{
		// Makes the next Update report a zero delta, so the time spent loading is not counted.
		wasLongFrame = true;
		deltaRealtime = 0;
		levelLoadedTime = Time.realtimeSinceStartup;
	}

	void OnEnable()
	{
		wasLongFrame = true;
		deltaRealtime = 0;
	}

	void Update () 
	{
		if (wasLongFrame) 
		{
			wasLongFrame = false;
			deltaRealtime = 0;
		} 
		else 
		{
			deltaRealtime = Time.realtimeSinceStartup - lastTime;
			// For example, a 0.05 second hitch gives 0.0333.
			deltaRealtimeCapped = Mathf.Min(deltaRealtime, cappedRealtDeltaMax);
		}
		
		lastTime = Time.realtimeSinceStartup;
		realtimeSinceLevelLoad = Time.realtimeSinceStartup - levelLoadedTime;
		
		if(Mathf.Abs(Time.deltaTime) > Mathf.Epsilon)
		{
			inverseDeltaTime = 1.0f / Time.deltaTime;	
		}
		else
		{
			// A zero time step, as when time is paused, gives float.MaxValue instead of dividing
			// by zero.
			inverseDeltaTime = float.MaxValue;
		}
		
		if(Mathf.Abs(Time.fixedDeltaTime) > Mathf.Epsilon)
		{
			inverseFixedDeltaTime = 1.0f / Time.fixedDeltaTime;	
		}
		else
		{
			inverseFixedDeltaTime = float.MaxValue;
		}
	}
	
	public static int fixedFrameCount {get;set;}
	
	void FixedUpdate()
	{
		fixedFrameCount++;
	}
}
