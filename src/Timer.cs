using UnityEngine;

public class Timer : MonoBehaviour
{
	/// <summary>
	/// Should the the elapse event be used.
	/// </summary>
	public bool useTimeLimit = false;
	
	/// <summary>
	/// How long to wait before causing the elapse event.
	/// </summary>
	[SerializeField]
	private float TimeLimit = 0.0f;
		
	/// <summary>
	/// How many times to repeat the timer after it elapses.
	/// </summary>
	[SerializeField]
	private int RepeatCount = 0;
	
	/// <summary>
	/// Wait a while before starting the timer.
	/// </summary>
	public float startDelay = 0.0f;
	
	/// <summary>
	/// Invoked when elapsed.
	/// </summary>
	public InvokerComponent onElapesed = null;
	
	/// <summary>
	/// Set the initial time of this instance.
	/// </summary>
	public float startTime = 0.0f;
	
	/// <summary>
	/// Should timer start when the object is created.
	/// </summary>
	public bool startOnStart = true;
	
	/// <summary>
	/// Should the timer reset when the level reloads.
	/// </summary>
	public bool resetOnLevelLoad = true;
	
	/// <summary>
	/// The runtime remaining repeat count.
	/// </summary>
	private int runningRepeatCount = 0;
	
	/// <summary>
	/// Is this timer stopped.
	/// </summary>
	private bool stopped = false;
		
	/// <summary>
	/// The total time counted by this instance.
	/// </summary>
	private float totalTime = 0.0f;
	
	/// <summary>
	/// Accumulator.
	/// </summary>
	private float elapseTime = 0.0f;
		
	public float timeLimit
	{
		get { return TimeLimit; }
		// Shortening the limit also shortens the countdown already in progress.
		set { TimeLimit = value; if(elapseTime > TimeLimit){ elapseTime = TimeLimit; } }
	}
	
	public int repeatCount
	{
		get { return RepeatCount; }
		set { RepeatCount = value; if(RepeatCount < runningRepeatCount) { runningRepeatCount = RepeatCount; } }
	}
	
	/// <summary>
	/// True means the component is enabled, which means the timer is running, despite the name.
	/// </summary>
	public bool Pause
	{
		get { return enabled; }
		set { enabled = value; }
	}
	
	/// <summary>
	/// How much total time to elapse the first time limit and all its repeats.
	/// </summary>
	public float initialTimeLimitTotal
	{
		get{ return TimeLimit * (RepeatCount + 1); }
	}
	
	public float timeTillElapesed
	{
		get{ return elapseTime; }
	}
	
	public float timeTillElapesedTotal
	{
		// For example, 2 seconds left with limit 5 and 3 repeats left gives 2 + 5 * 3 = 17.
		get{ return elapseTime + timeLimit * runningRepeatCount; }
	}
	
	/// <summary>
	/// Total time elapsed since Start() or Reset() was called.
	/// </summary>
	public float time
	{
		get{ return totalTime; }
	}
	
	private void Start()
	{
		if(startOnStart)
		{
			StartTimer();
		}
	}
	
	
	private void OnLevelWasLoaded(int levelIndex)
	{
		if(resetOnLevelLoad)
		{
			StartTimer();
		}
	}
	
	/// <summary>
	/// Restarts the timer.
	/// </summary>
	public void StartTimer()
	{
		stopped = false;
		totalTime = startTime;
		elapseTime = timeLimit;
		runningRepeatCount = RepeatCount;
	}

	/// <summary>
	/// Stops the timer.
	/// </summary>
	public void StopTimer()
	{
		stopped = true;
	}
	
	/// <summary>
	/// Takes as much as possible from both values without letting timeLeft go below zero.
	/// </summary>
	private void DeductTime(ref float timeLeft, ref float deltaTime)
	{
		float timeDiff = Mathf.Min(timeLeft, deltaTime);
		timeLeft -= timeDiff;
		deltaTime -= timeDiff;
	}
	
	private void Update()
	{
		if(stopped)
		{
			return;
		}
		
		float delta = Time.deltaTime;
		// startDelay is the field itself, so it is used up once and is not restored by StartTimer.
		// Any leftover delta in that frame is thrown away.
		if(startDelay > 0)
		{
			DeductTime(ref startDelay, ref delta);
			
			return;
		}
		totalTime += delta;
		
		if(useTimeLimit && elapseTime > 0.0f)
		{
			elapseTime -= delta;
			
			// Fires once per frame at most, and carries any overshoot into the next cycle.
			if(elapseTime < 0.0f)
			{				
				// We want to fire on all time limit events
				if(onElapesed)
				{
					onElapesed.Fire();
				}
				
				if(runningRepeatCount > 0)
				{
					--runningRepeatCount;
					elapseTime += timeLimit;
				}
				else if(runningRepeatCount == 0)
				{
					StopTimer();		
				}
				else
				{
					elapseTime += timeLimit;
				}
			}
		}
	}				
}
