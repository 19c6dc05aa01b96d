using UnityEngine;


/// <summary>
/// Plays the slideOn and slideOff clips on this object's Animation component, with optional sounds.
/// It can slide off automatically after the on clip plus additionalOnTime, and can deactivate or
/// return the object to its pool once the off clip has finished.
/// </summary>
public class SlideOnOff : MonoBehaviour 
{	
	public AnimationClip slideOn;
	public AnimationClip slideOff;
	public AudioClip slideOnSound;
	public AudioClip slideOffSound;
	public bool automaticSlideOff = true;
	public float additionalOnTime = 0.0f;
	public bool forceSampleOnSlideOn = false;
	public bool resetOnEnable = false; // if true will go to the ends of the animations
	public bool crossfadeOff = true;
	
	public InvokerComponent slideOnInvoke;
	public InvokerComponent slideOffInvoke;
	
	public bool alwaysImmediateSlideOff = false; 	// always switch off immediately, without waiting for the on animation to finish  
	public bool disableAfterSlideOff = false;	  	// turn off the gameobject after SlideOff is called
	public bool objectPooled = false;	  			// instantiated from an object pool?
	public bool realTime = false;	  				// ignore time scale? (automatic off only)
	private float realTimeSlideOffTimer = 0.0f;   	// for animations that ignore time scale
	public bool ignoreDoubleSlides = false;	 		// don't restart animation if already on
	
	private bool disabling = false;
	private AudioSource audioComponent;
	
	/// <summary>
	/// Clip names are cached in Awake and used as Animation state keys. A name stays empty when its
	/// clip is unassigned.
	/// </summary>
	private string slideOnName = string.Empty;
	private string slideOffName = string.Empty;
	
	void Awake ()
	{
		if (slideOn != null)
		{
			slideOnName = slideOn.name;
		}
		
		if (slideOff != null)
		{
			slideOffName = slideOff.name;
		}
		
		if (audioComponent == null)
		{
			audioComponent = audio;
		}			
	}
	
	void Update()
	{
		// realTime mode counts down here instead of using Invoke, which follows the time scale.
		// Each frame removes at most 0.0333 s, so a long stall delays the slide-off rather than
		// skipping it.
		if (realTime  && (realTimeSlideOffTimer > 0.0f))
		{
			realTimeSlideOffTimer -= DeltaRealtime.deltaRealtimeCapped;
			
			if (realTimeSlideOffTimer <= 0.0f)
			{
				realTimeSlideOffTimer = 0.0f;
				SlideOff();
			}
		}	
		
		// Once disabling is set, the object is pooled or deactivated on the first frame the off
		// clip reaches its end, or at once when there is no off clip.
		if (disabling && (slideOff == null || animation[slideOffName].normalizedTime >= 1.0f))
		{
			if (objectPooled)
			{
				ObjectPoolManager.DestroyPooled(gameObject);
			}
			else
			{		
				// Prevent ObjectPoolManager hjack script from turning the entire screen blank.
				gameObject.transform.parent = null;
				
				// Don't just disable the top node, recurse the gameobject tree.
				gameObject.SetActiveRecursivelyNoAlloc(false);
			}
			// Done once: a reused or re-activated object is not disabled again until its next SlideOff.
			disabling = false;
		}
	}
	
	// return the time that the animation takes in seconds
	// note, this can take &animation[animationName].length
	// as named animations can be changed via script at any time
	public float GetSlideOnLength()
	{
		if (slideOn == null || animation[slideOnName] == null)
		{
			return 0.0f;
		}
		
		return animation[slideOnName].length;
	}
	
	// return the time left on the animation in seconds
	public float GetSlideOnTimeLeft()
	{
		if (slideOn == null || animation[slideOnName] == null)
		{
			return 0.0f;
		}
		
		if (animation[slideOnName].enabled)
		{
			return animation[slideOnName].length - animation[slideOnName].time;
		}
		
		return 0.0f;
	}	
	
	// return the time that the animation takes in seconds
	public float GetSlideOffLength()
	{
		if (slideOff == null || animation[slideOffName] == null)
		{
			return 0.0f;
		}
		
		return animation[slideOffName].length;
	}
	
	// return the time left on the animation in seconds
	public float GetSlideOffTimeLeft()
	{
		if (slideOff == null || animation[slideOffName] == null)
		{
			return 0.0f;
		}
		
		if (animation[slideOffName].enabled)
		{
			return animation[slideOffName].length - animation[slideOffName].time;
		}
		
		return 0.0f;
	}

	// return true while the SlideOn animation is playing or the SlideOff animation has not finished
	public bool OnScreen()
	{
		// Indexes both states, so both slideOn and slideOff are expected to exist in the Animation
		// component.
		return animation[slideOnName].enabled || (animation[slideOffName].enabled && animation[slideOffName].normalizedTime < 1.0f);
	}

	// return the length in seconds of the animation
	public float SlideOn ()
	{
		// Cancel any auto off timers
		CancelInvoke();
		realTimeSlideOffTimer = 0.0f;
		
		if (animation[slideOnName] == null)
		{
			Debug.LogWarning(GetType().Name + ".SlideOn(): There is no animation called " + slideOnName + ".");
			return 0.0f;
		}
		
		// A repeat call keeps the running slide and returns the time left. For example, a 1.0 s
		// clip at 0.4 s returns 0.6.
		if (ignoreDoubleSlides && animation[slideOnName].enabled)
		{
			return Mathf.Max(0.0f, animation[slideOnName].length - animation[slideOnName].time);
		}
		
	    // Stopping first rewinds the state, so Play starts again from time zero.
	    animation.Stop(slideOnName);
		animation.Play(slideOnName);
		
		// needed to fix a problem with LandingComponent where on a pooled objecting being resued,
		// the first Sample() call caused a sidestep in the position while animating
		if (forceSampleOnSlideOn)
		{
			animation.Sample();
		}
		
		// play audio?
		if (audioComponent != null && slideOnSound != null)
		{
			audioComponent.PlayOneShot(slideOnSound, AudioListener.volume);
		}
		
		// only used when instantiated from object pool and is TRANSIENT
		// we have to exclude persistant objects where the timer
		// is in the PooledObjectStore.cs 
		if (automaticSlideOff)
		{
			// For example, a 0.5 s on clip with additionalOnTime 2 slides off 2.5 s after this
			// call.
			float automaticSlideOffTime = additionalOnTime + animation[slideOnName].length;
			
			if (realTime)
			{
				realTimeSlideOffTimer = automaticSlideOffTime;
			}
			else
			{
				Invoke("SlideOff", automaticSlideOffTime);
			}
		}
		
        if (slideOnInvoke != null)
        {
            slideOnInvoke.Fire();
        }
		
		// The return value excludes additionalOnTime.
		return animation[slideOnName].length;
	}
	
	// return the length in seconds of the animation
	public float SlideOff()
	{
		return SlideOff(false);
	}
	
	public float SlideOff(bool force)
	{	
		// make sure no pending slideoff invokes
        CancelInvoke("SlideOff");
		realTimeSlideOffTimer = 0.0f;
		
		// alwaysImmediateSlideOff makes every call act as forced.
		force |= alwaysImmediateSlideOff;
		
		// if the on animation is off-screen, then defer the off until it has sliden onto the screen. 
		if (!force && animation[slideOnName].enabled && animation[slideOnName].normalizedTime < 1.0f)
		{
			float nextOffTime = animation[slideOnName].length - animation[slideOnName].time;
			
			if (realTime)
			{
				realTimeSlideOffTimer = nextOffTime;
			}
			else
			{
				Invoke("SlideOff", nextOffTime);
			}
			
			if (slideOff != null)
			{
				nextOffTime += animation[slideOffName].length;
			}
			
			return nextOffTime;
		}
		
		// play audio?
		if (audioComponent != null && slideOffSound != null)
		{
			audioComponent.PlayOneShot(slideOffSound, AudioListener.volume);
		}
		
		// no off animation .. dump out immediately
		if (slideOff == null)
		{
			// With no off clip the object snaps straight to the start pose of the on clip.
			ResetAtStartOfOn();
			
			if (disableAfterSlideOff)
			{
				disabling = true;	
			}
			
			return 0.0f;
		}
		
		// CrossFade blends out of the current pose; Stop then Play restarts the off clip from its
		// first frame.
		if (crossfadeOff)
		{
	        animation.CrossFade(slideOffName);
		}
		else
		{
			animation.Stop(slideOffName);
			animation.Play(slideOffName);
		}
        
        if (slideOffInvoke != null)
        {
           slideOffInvoke.Fire();	
        }
		
		if (disableAfterSlideOff)
		{
			disabling = true;	
		}
		
		return animation[slideOffName].length;
	}	
	
	void OnEnable()
	{
		// The Animation component follows this behaviour's enabled state.
		animation.enabled = true;
		
        if (resetOnEnable)
		{
			// The end of the off clip is the hidden pose.
			ResetAtEndOfOff();
		}
	}
	
	void OnDisable()
	{
		animation.enabled = false;
	}
	
	public void ResetAtStartOfOff()
	{
		animation.Stop(slideOnName);
		
		ResetAt(slideOffName, 0.0f);
	}
	
	public void ResetAtEndOfOff()
	{
		animation.Stop(slideOnName);
		
		ResetAt(slideOffName, 1.0f);
	}
	
	public void ResetAtStartOfOn()
	{
		animation.Stop(slideOffName);
		
		ResetAt(slideOnName, 0.0f);
	}
	
	public void ResetAtEndOfOn()
	{
		animation.Stop(slideOffName);
		
		ResetAt(slideOnName, 1.0f);
	}
	
	/// <summary>
	/// The state is played if needed so it can be sampled, set to the normalized time (0 is start,
	/// 1 is end), sampled once to apply that pose, then stopped so it does not keep running. Audio,
	/// all pending invokes and the real-time timer are cleared first.
	/// </summary>
	void ResetAt(string animationName, float normalizedTime)
	{
		if (audioComponent != null)
		{
			audioComponent.Stop();
		}
		
		CancelInvoke();
		
		realTimeSlideOffTimer = 0.0f;
		
		// An unknown name leaves the pose unchanged, but timers and audio have already been
		// cleared.
		if (animation[animationName] == null)
		{
			return;
		}
			
		if (!animation[animationName].enabled)
		{ 
		    animation.Play(animationName); 
		}
		
		animation[animationName].normalizedTime = normalizedTime;
		
		animation.Sample();
		
		animation.Stop(animationName); 
	}
}
