/*
 * Scrolls a content object along scrollAxis by dragging or by a scroll input axis, with optional
 * inertia and clamping to scroll limits. GenerateScrollLimit derives those limits from the
 * children's renderer bounds compared with a visible area, which may be scaled to the camera
 * viewport. The drag handlers and the wheel code in Update only set shared state: localTravel,
 * velocity, lastVelocity and the scrolling flag. UpdatePosition consumes that state and moves the
 * object through SetScrollerPosition. It runs from FixedUpdate with physics, or from Update
 * without physics while timeScale is 0.
 */
using UnityEngine;

public class UIDragScroll : MonoBehaviour
{
	/// <summary>
	/// Distance, in inputData.position units, that the pointer must move from the down position
	/// before a drag starts scrolling.
	/// </summary>
	public float scrollThreshold;
	
	/// <summary>
	/// When set, the visible area vectors become fractions of the viewport box seen by viewPortCam
	/// at this object's depth instead of plain local offsets.
	/// </summary>
	public bool viewPortRelavtiveLimits;
	public Camera viewPortCam;
	
	public bool inerita = true;
	/// <summary>
	/// Fraction of velocity removed on each UpdatePosition call while coasting; 0.1 keeps 90% per
	/// step.
	/// </summary>
	public float friction = 0.1f;
	
	/// <summary>
	/// Per-component mask applied to drag travel and wheel direction; clamping applies only to
	/// components greater than 0.
	/// </summary>
	public Vector3 scrollAxis = Vector3.up;
	
	/// <summary>
	/// Used when dynamicExtents is on: content reaching past these bounds decides how far it may
	/// scroll.
	/// </summary>
	public Vector3 upperVisibleArea = new Vector3(0, 0, 0);
	public Vector3 lowerVisibleArea = new Vector3(0, -20, 0);
	
	/// <summary>
	/// The clamp compares local position against these; GenerateScrollLimit overwrites them when
	/// dynamicExtents is set.
	/// </summary>
	public Vector3 upperScrollLimit = new Vector3(0, 20, 0);
	public Vector3 lowerScrollLimit = new Vector3(0, 0, 0);
	
	public string viewPortCamTag = "UICamera";
    public bool lockToLimits = true;
	public bool dynamicExtents = true;
	
	/// <summary>
	/// Scales the accumulated wheel value into local travel per frame.
	/// </summary>
	public float inputScrollAxisSensitivity = 0.0001f;
	public string inputScrollAxis = "Scroll";
	
	private Camera scrollCam;
	private Vector3 downPosition = Vector3.zero;
	
	private Vector3 startingLocalPosition;
	private bool scrolling;
	private Vector3 velocity = Vector3.zero;
	/// <summary>
	/// Velocity from the last drag or wheel step, restored into velocity on release so the content
	/// coasts.
	/// </summary>
	private Vector3 lastVelocity = Vector3.zero;
	
	/// <summary>
	/// Pending local movement from the latest drag or wheel step; UpdatePosition applies it once
	/// and clears it.
	/// </summary>
	private Vector3 localTravel = Vector3.zero;
    /// <summary>
    /// Previous input sample: its worldPoint starts the next drag delta, and its valid flag gates
    /// direct drag movement.
    /// </summary>
    private UIElementInputData lastInput = new UIElementInputData();

    /// <summary>
    /// Set by ResetPosition and served on the next UpdatePosition call.
    /// </summary>
    private bool resetPosition;
    private bool initialised;
    private bool scrollAxisActive;
    /// <summary>
    /// Wheel input summed across frames and decayed in Update.
    /// </summary>
    private float inputScrollAxisValue;

    private void Start()
	{
        // Guarded so that SetScrollerPosition can call Start early without recapturing the start
        // position or limits.
        if (!initialised)
        {
            // Captured before GenerateScrollLimit, which moves the object back to this position
            // while measuring.
            startingLocalPosition = transform.localPosition;
            GenerateScrollLimit();
            initialised = true;
        }
	}
	
	public void GenerateScrollLimit()
	{
		// if we do not have a viewport cam then get it from the tag of the game object
		if (viewPortCam == null && viewPortCamTag != string.Empty)
		{
			GameObject uiCamObject = CachedUniqueTagObjectMap.GetObject(viewPortCamTag);
			if (uiCamObject != null)
			{
				viewPortCam = uiCamObject.camera;
			}
		}
		
		// reset the position to the original
		Vector3 prevPos = transform.localPosition;
		// Bounds are measured at the start position so the limits do not depend on the current
		// scroll offset; prevPos is restored at the end.
		transform.localPosition = startingLocalPosition;

		// set the limits to the lower and upper visible areas
		// with this we don't have to generate any scroll limits
		// if we have "viewPortRelavtiveLimits" we will use the 
		// upperVisibleArea and lowerVisibleArea as relative units to the viewport rect.
		// for example: if you have a screen width of 1000 and
		// you provide a lowerVisibleArea.x value of 0.001 this will
		// convert the lower visible area to 10 in world space
		if (dynamicExtents)
		{
			// generate our rect size
			Vector3 beginGridPos = Vector3.zero;
			Vector3 endGridPos = Vector3.zero;
			bool gotRendererBounds = true;
			// The true argument includes inactive children, so hidden content still widens the
			// extents.
			Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
			foreach (Renderer renderer in renderers)
			{
				// Top and bottom corners of each renderer's world box, as offsets from this
				// object's position.
				Vector3 preExtents = renderer.bounds.center - transform.position + renderer.bounds.extents;
				Vector3 postExtents = renderer.bounds.center - transform.position - renderer.bounds.extents;
				
				// Matrix times Vector3 goes through a Vector4 with w = 0, so only rotation and
				// scale apply, which gives offsets along local axes.
				postExtents = transform.worldToLocalMatrix * postExtents;
				preExtents = transform.worldToLocalMatrix * preExtents;
				
				if (gotRendererBounds)
				{
					beginGridPos = preExtents;
					endGridPos = postExtents;
					gotRendererBounds = false;
				}
				else
				{
					// beginGridPos grows to the highest corner and endGridPos shrinks to the
					// lowest, so together they span every renderer; with no renderers both stay
					// zero.
					beginGridPos = Vector3.Max(beginGridPos, preExtents);
					endGridPos = Vector3.Min(endGridPos, postExtents);
				}
			}
			
			// set the scroll limits
			lowerScrollLimit = Vector3.zero;
			// An axis where the content fits inside the visible area keeps a zero limit, which
			// pins it in place when clamped.
			upperScrollLimit = Vector3.zero;
			
			// handle viewport relative scroll limits
			Vector3 lowerBounds = lowerVisibleArea;
			Vector3 upperBounds = upperVisibleArea;
			if (viewPortRelavtiveLimits)
			{
				// Viewport corners (0,0), (1,0), (1,1) and (0,1) at the camera-to-object z
				// distance; the min and max of their offsets form the visible box around this
				// object.
				Vector3 vA = new Vector3( 0,0,transform.position.z - viewPortCam.transform.position.z);
				Vector3 vB = new Vector3( 1,0,transform.position.z - viewPortCam.transform.position.z);
				Vector3 vC = new Vector3( 1,1,transform.position.z - viewPortCam.transform.position.z);
				Vector3 vD = new Vector3( 0,1,transform.position.z - viewPortCam.transform.position.z);
				
				Vector3 worldCorner = viewPortCam.ViewportToWorldPoint(vA) - transform.position;
				lowerBounds = worldCorner;
				upperBounds = worldCorner;
				
				worldCorner = viewPortCam.ViewportToWorldPoint(vB) - transform.position;
				upperBounds = Vector3.Max(upperBounds,worldCorner);
				lowerBounds = Vector3.Min(lowerBounds,worldCorner);
				
				worldCorner = viewPortCam.ViewportToWorldPoint(vC) - transform.position;
				upperBounds = Vector3.Max(upperBounds,worldCorner);
				lowerBounds = Vector3.Min(lowerBounds,worldCorner);
				
				worldCorner = viewPortCam.ViewportToWorldPoint(vD) - transform.position;
				upperBounds = Vector3.Max(upperBounds,worldCorner);
				lowerBounds = Vector3.Min(lowerBounds,worldCorner);
				
				// Example: if the viewport spans -5 to 5 in y around the object and
				// upperVisibleArea.y is 0.8, upperBounds.y becomes 4.
				upperBounds.x = upperBounds.x * upperVisibleArea.x;
				upperBounds.y = upperBounds.y * upperVisibleArea.y;
				upperBounds.z = upperBounds.z * upperVisibleArea.z;
				
				lowerBounds.x = lowerBounds.x * lowerVisibleArea.x;
				lowerBounds.y = lowerBounds.y * lowerVisibleArea.y;
				lowerBounds.z = lowerBounds.z * lowerVisibleArea.z;
			}
			
			// Example: lowerBounds.y of -20 with the lowest content at -50 gives
			// upperScrollLimit.y of 30, so the content can rise 30 to bring its bottom into view;
			// content above upperBounds gives a negative lower limit in the same way.
			if (endGridPos.x < lowerBounds.x)
				upperScrollLimit.x = lowerBounds.x - endGridPos.x;
			
			if (beginGridPos.x > upperBounds.x)
				lowerScrollLimit.x = upperBounds.x - beginGridPos.x;
			
			if (endGridPos.y < lowerBounds.y)
				upperScrollLimit.y = lowerBounds.y - endGridPos.y;
			
			if (beginGridPos.y > upperBounds.y)
				lowerScrollLimit.y = upperBounds.y - beginGridPos.y;
			
			if (endGridPos.z < lowerBounds.z)
				upperScrollLimit.z = lowerBounds.z - endGridPos.z;
			
			if (beginGridPos.z > upperBounds.z)
				lowerScrollLimit.z = upperBounds.z - beginGridPos.z;
		}
		
		// reset position
		transform.localPosition = prevPos;
	}
	
	private void Update()
	{		
		float deltaTime = Time.deltaTime;
		// this is just here so that the menu still scroll nicely when the time is paused
		if (Time.timeScale == 0)
		{
			// FixedUpdate does not run while timeScale is 0, so movement is driven here with real
			// frame time and without the rigidbody.
			deltaTime = DeltaRealtime.deltaRealtime;
			UpdatePosition(deltaTime, false);
		}

		if (Input.mousePresent)
		{
			Vector3 mousePosition = Input.mousePosition;
			// Wheel input is only gathered while the mouse is over the screen.
			bool mouseWithinBounds = mousePosition.x >= 0 && mousePosition.y >= 0 && mousePosition.x <= Screen.width 
				&& mousePosition.y <= Screen.height;
			if (mouseWithinBounds)
			{
				inputScrollAxisValue += Input.GetAxis(inputScrollAxis);
			}
		}
		
		// dampen
		float dampDelta = Mathf.Min(1.0f, deltaTime * 10);
		// At deltaTime 0.016, dampDelta is 0.16 and the value loses 16% each frame; from 0.1 s on
		// it is cleared in a single frame.
		inputScrollAxisValue = inputScrollAxisValue - inputScrollAxisValue * dampDelta;
		// Wheel scrolling lasts only while the raw axis is non-zero; the decaying remainder alone
		// does not keep it going.
		if (Mathf.Abs(inputScrollAxisValue) > 0.0f && Mathf.Abs(Input.GetAxisRaw(inputScrollAxis)) > 0.0f)
		{
			scrollAxisActive = true;
			// Example: a value of 10 with sensitivity 0.0001 moves 0.001 against scrollAxis this
			// frame.
			localTravel = scrollAxis * -inputScrollAxisValue 
					* inputScrollAxisSensitivity;
			scrolling = true;
			float deltaTimeReciprocal = 0;
			// A zero deltaTime leaves the reciprocal at zero instead of dividing by it.
			if (deltaTime > 0)
			{
				deltaTimeReciprocal = 1.0f / deltaTime;
			}
			// Travel is turned into units per second so that inertia continues at the same speed.
			lastVelocity = velocity = localTravel * deltaTimeReciprocal;
		}
		else if (scrollAxisActive)
		{
			// When the wheel stops, its last speed is handed over to inertia.
			velocity = lastVelocity;
			scrolling = false;
			scrollAxisActive = false;
		}
	}
	
	/// <summary>
	/// Clamps the requested local position on the masked axes, turns the local change into a world
	/// offset and applies it from the rigidbody's position.
	/// </summary>
	public void SetScrollerPosition(Vector3 localPosition, bool usePhysics)
	{
		Start();    // Ensure configured.
		
		if (lockToLimits)
		{
			if (scrollAxis.x > 0)
				localPosition.x = Mathf.Clamp(localPosition.x, lowerScrollLimit.x, upperScrollLimit.x);
			
			if (scrollAxis.y > 0)
				localPosition.y = Mathf.Clamp(localPosition.y, lowerScrollLimit.y, upperScrollLimit.y);
			
			if (scrollAxis.z > 0)
				localPosition.z = Mathf.Clamp(localPosition.z, lowerScrollLimit.z, upperScrollLimit.z);
		}
		
		Vector3 diffPos = localPosition - transform.localPosition;
		// The change is converted as a direction (w = 0), matching the conversion in OnInputMoved.
		Vector3 worldSpaceOffset = transform.localToWorldMatrix * diffPos;
		Vector3 newWorldPosition = rigidbody.position + worldSpaceOffset;

		// This should cover both cases: objects using physics, and objects not using physics.
		if (usePhysics)
			rigidbody.MovePosition(newWorldPosition);
		else
			transform.position = newWorldPosition;
	}
	
	/// <summary>
	/// Applies one movement step: a pending reset, direct travel during an active drag or wheel
	/// scroll, or otherwise inertia.
	/// </summary>
	private void UpdatePosition(float deltaTime, bool usePhysics)
	{
		if (resetPosition)
		{
			resetPosition = false;
			scrolling = false;
			velocity = Vector3.zero;
			lastVelocity = Vector3.zero;
			localTravel = Vector3.zero;
			SetScrollerPosition(startingLocalPosition, usePhysics);
			return;
		}
		
		Vector3 deltaVelocity = Vector3.zero;
		// Direct travel needs both the scrolling flag and a live source: a valid last drag sample
		// or an active wheel.
		if (scrolling && ((lastInput != null && lastInput.valid) || scrollAxisActive))
		{
			deltaVelocity = localTravel;
			// Cleared so the same travel is not applied again on the next call; lastVelocity keeps
			// the release speed.
			localTravel = velocity = Vector3.zero;
		}
		else if (inerita)
		{
			// Velocity is per second, so deltaTime turns it into this step's distance.
			deltaVelocity = velocity * deltaTime;
			Vector3 oldVelocity = velocity;
			// Example: friction 0.1 takes velocity 10 to 9 and then to 8.1; the dot test stops
			// motion once velocity reaches zero or flips sign.
			velocity = velocity - velocity * friction;
			
			if (Vector3.Dot(velocity,oldVelocity) <= 0)
				velocity = Vector3.zero;
		}
		else
		{
			velocity = Vector3.zero;
		}
		
		SetScrollerPosition(transform.localPosition + deltaVelocity, usePhysics);
	}
	
	private void FixedUpdate()
	{
		// Physics-driven movement at the fixed step while time runs.
		UpdatePosition(Time.fixedDeltaTime, true);
	}
	
	private void OnInputCanceled(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		lastInput.Initialise(inputData);
		lastInput.valid = false;
		// The release speed comes from the last moved sample, and UpdatePosition coasts with it
		// once scrolling is off.
		velocity = lastVelocity;
		scrolling = false;
	}
	
	private void OnInputUp(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		lastInput.Initialise(inputData);
		lastInput.valid = false;
		velocity = lastVelocity;
		scrolling = false;
	}
	
	private void OnInputDown(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		// A new press stops any coasting motion.
		localTravel = lastVelocity = velocity = Vector3.zero;
		// Start point for the scrollThreshold distance test in OnInputMoved.
		downPosition = inputData.position;
		
		lastInput.Initialise(inputData);
		scrollCam = inputData.cam;
	}
	
	private void OnInputStationary(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		lastInput.Initialise(inputData);
		// Holding still clears speed, so releasing after a pause does not fling the content.
		localTravel = lastVelocity = velocity = Vector3.zero;
		// Marks the event handled only while a drag is in progress.
		inputData.processed = scrolling;
	}
	
	private void OnInputMoved(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		if (inputData.cam != null)
		{
			scrollCam = inputData.cam;
		}
		
		if (lastInput != null && lastInput.valid && scrollCam != null)
		{
			Vector3 currentVector = lastInput.worldPoint;
			Vector3 nextVector = inputData.worldPoint;
			
			Vector3 delta = (nextVector - currentVector);
			
			// The world drag delta is converted to local axes (rotation and scale only), then
			// masked by scrollAxis.
			localTravel = transform.worldToLocalMatrix * delta;
			localTravel.x *= scrollAxis.x;
			localTravel.y *= scrollAxis.y;
			localTravel.z *= scrollAxis.z;

			Vector3 deltaPosition = downPosition - inputData.position;
			float distance = deltaPosition.magnitude;
			
			// Returning here skips updating lastInput, so once the threshold is crossed the travel
			// covers all movement since the last recorded point.
			if (scrolling == false && distance < scrollThreshold)
				return;
			
			float deltaTimeReciprocal = 0;
			
			// While paused, real frame time gives the speed instead of inputData.deltaTime.
			if (Time.timeScale == 0)
			{
				if (DeltaRealtime.deltaRealtime > 0)
					deltaTimeReciprocal = 1.0f / DeltaRealtime.deltaRealtime;
			}
			else
			{
				if (inputData.deltaTime > 0)
					deltaTimeReciprocal = 1.0f / inputData.deltaTime;
			}
			lastVelocity = velocity = localTravel * deltaTimeReciprocal;
		}
		
		// Reached on a move after an invalid sample and on every move past the threshold.
		scrolling = true;
		lastInput.Initialise(inputData);
		inputData.processed = scrolling;
	}
	
	/// <summary>
	/// Deferred: the next UpdatePosition clears all motion and moves the object back to its start
	/// position.
	/// </summary>
	public void ResetPosition()
	{
		resetPosition = true;
	}
}
