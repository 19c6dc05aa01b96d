/*
 * Turns a drag in a set direction into an activation event. OnInputMoved adds the signed screen
 * travel along activateDirection to an accumulator, and when the total passes
 * inputOnMoveMovementThreshold, Activate fires onActivateEvent. OnInputDown resets the accumulator
 * and the fired flag, so by default one press activates at most once. A key code or input axis
 * checked in Update fires the same event directly. The invokers are initialised in OnPostLoad,
 * which Start registers and OnDestroy unregisters.
 */
using UnityEngine;

public class UISlideActivate : MonoBehaviour
{
	public bool debugEvents;

	public float inputOnMoveMovementThreshold = 10.0f;
	public Vector3 activateDirection = Vector3.up;
	/// <summary>
	/// A move whose direction cosine is at least this counts toward activation, one at or below
	/// cancelDotThreshold counts against it, and one in between is ignored.
	/// </summary>
	public float directionDotThreshold;
	public float cancelDotThreshold;
	
	public bool allowMultipleActivations;
	
	public bool enableKeyCode;
	public KeyCode keyCode;
	
	public bool enableKeyAxes;
    public string accessName = string.Empty;
	private UIMenuManager uiMenuManager;
	
	public AudioSource audioNode;
	public AudioClip onActivate;

	private bool accessWasOn;
	private bool fired;
	/// <summary>
	/// Signed travel toward activation, kept between 0 and the threshold by OnInputMoved.
	/// </summary>
	private float accumulator;

    [HideInInspector]
    public Invoker onActivateEvent = new Invoker("On Activate Event", true);

    [HideInInspector]
    public Invoker onCanceledEvent = new Invoker("On Canceled Event", true);

    [HideInInspector]
    public Invoker onStationaryEvent = new Invoker("On Stationary Event", true);

    [HideInInspector]
    public Invoker onMovedEvent = new Invoker("On Moved Event", true);

	private void Activate()
	{
		// Repeat activations within one press are dropped unless allowMultipleActivations is set.
		if (fired && !allowMultipleActivations)
        {
            return;
        }
		
		fired = true;
        FireEvent(onActivateEvent);
	}
	
	private void Start()
	{
		if (audioNode == null)
		{
			// Falls back to this object's AudioSource, then to one found through the parents.
			audioNode = audio;
		}

		if (audioNode == null)
		{
			audioNode = gameObject.GetComponentInParents<AudioSource>(true);
		}

        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
		uiMenuManager = UIMenuManager.GetInstance();
		
		// Normalised once here; OnInputMoved normalises again, so later changes to the direction
		// still work.
		activateDirection = activateDirection.normalized;
	}

    private void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }

    public void OnPostLoad()
    {
        // initialise event invokers
        onActivateEvent.InitialiseInvokers();
        onCanceledEvent.InitialiseInvokers();
        onStationaryEvent.InitialiseInvokers();
        onMovedEvent.InitialiseInvokers();
    }

    private void FireEvent(Invoker unityEvent)
    {
        if (debugEvents)
        {
            Debug.Log(GetType().ToString() + " " + gameObject.name + ": Triggering UnityEvent " + unityEvent.name + ".");
        }
        
        unityEvent.Fire(debugEvents);
    }

	public void OnInputDown(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		accumulator = 0.0f;
		fired = false;
	}
	
	public void OnInputCanceled(UIElementInputData inputData)
	{
		if (enabled == false)
			return;

        FireEvent(onCanceledEvent);
	}
	
	public void OnInputUp(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
	}
	
	public void OnInputHoverBegin(UIElementInputData inputData)
	{}

    public void OnInputHoverBegin(UIElement childElement)
    { }

	public void OnInputHoverEnd()
	{}
	
	public void OnInputMoved(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
        FireEvent(onMovedEvent);

		// deltaPosition is in screen units. The dot product is the cosine of the move's angle to the
		// direction; times the move's length it is signed travel along it, so movement against it
		// lowers the accumulator.
		float inputDot = Vector3.Dot(activateDirection.normalized, inputData.deltaPosition.normalized);
		
		// With both thresholds at their default 0, an exactly perpendicular move (dot 0) lands
		// here and adds nothing.
		if (inputDot >= directionDotThreshold)
		{
			accumulator += inputData.deltaPosition.magnitude * inputDot;
			// Only moves toward the direction mark the event consumed.
			inputData.processed = true;
		}
		else if (inputDot <= cancelDotThreshold)
		{
			accumulator += inputData.deltaPosition.magnitude * inputDot;
			// Clamped at zero so that backing off cannot build up a deficit.
			if (accumulator < 0.0f)
			{
				accumulator = 0.0f;
			}
		}
		
		// Example: threshold 10, direction up; moves of (0,6) and (0,6) reach 12, which clamps to
		// 10 and activates; any further upward move goes past 10 again and activates only if
		// allowMultipleActivations.
		if (accumulator > inputOnMoveMovementThreshold)
		{
			accumulator = inputOnMoveMovementThreshold;
			Activate();
		}
	}
	
	public void OnInputStationary(UIElementInputData inputData)
	{
		if (enabled == false)
			return;

        FireEvent(onStationaryEvent);
	}
	
	public void OnInputTapped(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
	}

    public void Update()
	{
		// Keyboard activation is suppressed during menu transitions.
		if (uiMenuManager != null && uiMenuManager.DontDetectInputBecauseOfTransition)
            return;

		if (enableKeyCode && Input.GetKeyDown(keyCode))
        {
            // Bypasses Activate, so the fired guard does not apply to keys.
            FireEvent(onActivateEvent);
        }

        if (enableKeyAxes)
        {
            // Fires on each Update while the axis reads above zero.
            if (Input.GetAxis(accessName) > 0)
            {
                accessWasOn = true;
                FireEvent(onActivateEvent);
            }

            if (accessWasOn && Input.GetAxis(accessName) <= 0)
            {
                accessWasOn = false;
            }
        }
	}
}
