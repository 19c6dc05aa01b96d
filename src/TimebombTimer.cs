/*
 * Counts a bomb timer down while the scene's Cover holds an object and no pause is outstanding,
 * and shows seconds and hundredths on FastDigits. As time runs low it ticks at shrinking intervals
 * and blinks the digits by moving them to a disabled layer. At zero it plays the explosion and
 * disables the cover; once 75% of the explosion sound's length has passed, it kills everything
 * through the arena activator. OnPostLoad resets the count and finds both scene objects again.
 */
using UnityEngine;

public class TimebombTimer : MonoBehaviour
{
	public float timeLimit = 60.0f;
	
	private const float interval = 1.0f;
	
	private Cover coverPoint;
	private FastDigits fastDigits;

	public UIElement uiElement;
	public AudioClip tickSound;
	public AudioClip explodeSound;
	public AudioSource audioSource;
	public LayerMask disabledLayer = 0;
	private int disabledLayerIndex = 0;
		
	public CharlieZoneArenaActivator charlieZoneArea;
	
	private float counter = 0.0f;
	private int defaultLayer = 0;
	private bool flashDigits = true;
	private float speed = 1.0f;
	private int timerPaused = 0;
	
	private float soundLastPlayed = float.MaxValue;
	private float explodedTimerBuffer = 0.0f;

	private bool killedAll = false;
	private bool exploded = false;
	private bool digitsOff = false;
	
	public void PauseTimer()
	{
		// Pauses are counted, so each PauseTimer needs a matching UnpauseTimer before the timer
		// runs again.
		++timerPaused;
	}
	
	public void UnpauseTimer()
	{
		--timerPaused;
	}
	
	private bool TimerPaused()
	{
		if(coverPoint == null)
		{
			return true;
		}
		
		// A missing cover also counts as paused.
		return timerPaused > 0 || !coverPoint.HasObjectInCover();
	}

	public void SetTimerSpeed(float newSpeed)
	{
		speed = newSpeed;
	}
	
	void Awake ()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
		speed = 1.0f;
		fastDigits = this.GetComponent<FastDigits>();
		defaultLayer = fastDigits.gameObject.layer;
		counter = timeLimit;
		coverPoint = FindObjectOfType(typeof(Cover)) as Cover;
		charlieZoneArea = FindObjectOfType(typeof(CharlieZoneArenaActivator)) as CharlieZoneArenaActivator;
		// Uses the first layer index set in the mask.
		disabledLayerIndex = LayerMaskUtility.MaskToIndcies(disabledLayer)[0];
		flashDigits = true;
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	void Start ()
	{
		UpdateTimeDisplay ();
	}
	
	public void OnPostLoad()
	{
		counter = timeLimit;
		flashDigits = true;
		UpdateTimeDisplay ();
		
		coverPoint = FindObjectOfType(typeof(Cover)) as Cover;
		charlieZoneArea = FindObjectOfType(typeof(CharlieZoneArenaActivator)) as CharlieZoneArenaActivator;
		
		soundLastPlayed = float.MaxValue;
		
		exploded = false;
		killedAll = false;
		
		explodedTimerBuffer = explodeSound.length * 0.75f;
	}
	
	/// <summary>
	/// Ticks once when first called below the threshold, then every interval. With threshold 10 and
	/// interval 1 it ticks at 10, 9, 8 and so on, toggling the digits off at each tick and back on
	/// after each half interval, such as at 9.5.
	/// </summary>
	private void PlaySoundUnderThreshold(float time, float threshold, float interval, bool flash)
	{
		if(soundLastPlayed > threshold)
		{
			if(flash)
			{
				digitsOff = !digitsOff;
			}
			audioSource.PlayOneShot(tickSound);
			soundLastPlayed = threshold;
		}
		
		if(soundLastPlayed - interval >= time)
		{
			if(flash)
			{
				digitsOff = !digitsOff;
			}
			audioSource.PlayOneShot(tickSound);
			soundLastPlayed -= interval;
		}
		else if(soundLastPlayed - interval*0.5 >= time)
		{
			if(digitsOff && flash)
			{
				digitsOff = !digitsOff;
			}
		}
	}
	
	void Update ()
	{
		if(exploded)
		{
			// Waits for most of the explosion sound before killing everything.
			if(explodedTimerBuffer > 0.0f)
			{
				explodedTimerBuffer -= Time.deltaTime;
			}
			else if(!killedAll)
			{
				killedAll = true;
				charlieZoneArea.KillAllCharlieAndDeactivate();
			}
		}
		
		// A disabled UI element stops both the display and the countdown, but the explosion steps
		// above still run.
		if(uiElement.State == UIElement.UIElementState.Disabled){
			return;
		}

		if(flashDigits && digitsOff && fastDigits.gameObject.layer != disabledLayerIndex){
			fastDigits.gameObject.SetLayerRecursively(disabledLayerIndex);
		}
		else if(!flashDigits || !digitsOff)
		{
			if(fastDigits.gameObject.layer != defaultLayer){
				fastDigits.gameObject.SetLayerRecursively(defaultLayer);
			}
		}

		UpdateTimeDisplay();
		
		if(TimerPaused())
		{
			flashDigits = true;
			return;
		}
		
		// Calls run from finest to coarsest and share soundLastPlayed, so the finest threshold the
		// count is under pulls it down and sets the faster cadence.
		if(counter < 1.0f)
		{
			PlaySoundUnderThreshold(counter, 1.0f, 0.1f, true);
		}
		if(counter < 2.0f)
		{
			PlaySoundUnderThreshold(counter, 2.0f, 0.2f, true);
		}
		if(counter < 5.0f)
		{
			PlaySoundUnderThreshold(counter, 5.0f, 0.5f, true);
		}
		if(counter < 10.0f)
		{
			PlaySoundUnderThreshold(counter, 10.0f, 1.0f, true);
		}
		else if(counter < 60.0f)
		{
			// Between 60 and 10 it ticks without blinking when the count first drops below 60 and
			// again at 30.
			PlaySoundUnderThreshold(counter, 60.0f, 30.0f, false);
		}

		flashDigits = false;
		counter -= Time.deltaTime * speed;
		counter = Mathf.Clamp(counter, 0, timeLimit);
					
		if(counter <= 0)
		{	
			if(!exploded)
			{
				exploded = true;
				audioSource.PlayOneShot(explodeSound);
				coverPoint.Disable();
			}
		}

		else if(counter < 10f)
		{
			flashDigits = true;	
		}
	}
	
	private void UpdateTimeDisplay()
	{
		int seconds = (int)counter;
		// For example, 7.256 gives 7 seconds and 25 hundredths, so the digits show 725.
		int hundredths = (int)((counter - seconds) * 100);
		
		fastDigits.SetDigits(seconds*100 + hundredths);
	}
}
