using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Used to track inputs.
/// </summary>
public class InputData {
	/// <summary>
	/// What is the type of the device submitting the input.
	/// </summary>
	public enum InputDataType { Mouse, FakeMouseTouch, FingerTouch };
	
	/// <summary>
	/// time difference between the previous input and this one.
	/// </summary>
	public float deltaTime;
	/// <summary>
	/// Total time of the input since initial contact
	/// </summary>
	public float totalTime;
	/// <summary>
	/// Total time in the same phase.
	/// </summary>
	public float phaseTime;
	/// <summary>
	/// Number of frames the input has existed for.
	/// </summary>
	public int frameCount;
	/// <summary>
	/// Number of taps registered for this input.
	/// </summary>
	public int tapCount;
	/// <summary>
	/// Did the input qualify as a tap, same logic as tapCount
	/// </summary>
	public bool wasTap;
	/// <summary>
	/// Current position of the input in screen space.
	/// </summary>
	public Vector3 position = Vector3.zero;
	/// <summary>
	/// The change in position between this frame and the last frame.
	/// </summary>
	public Vector3 deltaPosition = Vector3.zero;
	/// <summary>
	/// The change in position since the input first contact.
	/// </summary>
	public Vector3 totalDeltaPosition = Vector3.zero;
	/// <summary>
	/// Position of the input on first contact in screen space.
	/// </summary>
	public Vector3 startPosition = Vector3.zero;
	/// <summary>
	/// The ID number of the input. Useful for processing particular touches on mobile platforms.
	/// </summary>
	public int id;
	/// <summary>
	/// Is the contents indeed valid, or did the input die as we tried to process it last frame?
	/// </summary>
	public bool valid;
	/// <summary>
	/// Set by various logic that may need to determine if someone else has processed this input
	/// already to avoid double activating the same input.
	/// </summary>
	public bool processed;
	/// <summary>
	/// Defaults to FakeMouseTouch because pooled entries are reused for the mouse emulation path.
	/// </summary>
	public InputDataType type = InputDataType.FakeMouseTouch;
	/// <summary>
	/// Device phase. Only the touch device has a "genuine" phase. This is replaced.
	/// in the mouse device, so it can have the same logic as the touch.
	/// </summary>
	public TouchPhase phase = TouchPhase.Ended;
	
	/// <summary>
	/// Default constructor. Prepares an empty event that has yet to be processed.
	/// </summary>
	public InputData() {
		valid = false;
	}
	/// <summary>
	/// Constructs an InputData from an existing Unity Touch.
	/// </summary>
	public InputData(Touch source) {
		// Counts start from the touch's own frame values. The manager overwrites the totals when
		// it finds the same finger in the previous frame.
		position = startPosition = source.position;
		deltaPosition = totalDeltaPosition = source.deltaPosition;
		deltaTime = totalTime = phaseTime = source.deltaTime;
		frameCount = 0;
		tapCount = source.tapCount;
		wasTap = false;
		id = source.fingerId;
		valid = true;
		processed = false;
		type = InputDataType.FingerTouch;
		phase = source.phase;
	}
	
	public InputData(InputData other) {
		position = other.position;
		deltaPosition = other.deltaPosition;
		startPosition = other.startPosition;
		totalDeltaPosition = other.totalDeltaPosition;
		deltaTime = other.deltaTime;
		totalTime = other.totalTime;
		phaseTime = other.phaseTime;
		frameCount = other.frameCount;
		tapCount = other.tapCount;
		wasTap = other.wasTap;
		id = other.id;
		valid = other.valid;
		processed = other.processed;
		type = other.type;
		phase = other.phase;
	}
	
	/// <summary>
	/// Puts the entry back to the default-constructor state, so a pooled object carries nothing
	/// over from its last use.
	/// </summary>
	public void Initialise() {
		position = Vector3.zero;
		deltaPosition = Vector3.zero;
		startPosition = Vector3.zero;
		totalDeltaPosition = Vector3.zero;
		deltaTime = 0.0f;
		totalTime = 0.0f;
		phaseTime = 0.0f;
		frameCount = 0;
		tapCount = 0;
		wasTap = false;
		id = 0;
		valid = false;
		processed = false;
		type = InputDataType.FakeMouseTouch;
		phase = TouchPhase.Ended;
	}
	
	public void Initialise(Touch source) {
		position = startPosition = source.position;
		deltaPosition = totalDeltaPosition = source.deltaPosition;
		deltaTime = totalTime = phaseTime = source.deltaTime;
		frameCount = 0;
		tapCount = source.tapCount;
		wasTap = false;
		id = source.fingerId;
		valid = true;
		processed = false;
		type = InputDataType.FingerTouch;
		phase = source.phase;
	}
	
	public void Initialise(InputData other) {
		position = other.position;
		deltaPosition = other.deltaPosition;
		startPosition = other.startPosition;
		totalDeltaPosition = other.totalDeltaPosition;
		deltaTime = other.deltaTime;
		totalTime = other.totalTime;
		phaseTime = other.phaseTime;
		frameCount = other.frameCount;
		tapCount = other.tapCount;
		wasTap = other.wasTap;
		id = other.id;
		valid = other.valid;
		processed = other.processed;
		type = other.type;
		phase = other.phase;
	}
}

/// <summary>
/// This class provides processed data about recent user inputs. It filters Unity Input events
/// and Touches so that various parts of a game can easily track and respond to inputs.
/// Warning: There is no debouncing so will absolutely report values on the same frame.
/// </summary>
public class InputManager : MonoBehaviour {
	public enum InputType { MouseInput, TouchInput };
	
	public InputType inputType = InputType.MouseInput;
	//Note: On hi-res devices like the iPhone 4 these default values are far too small
	public int totalMovedThreshold = 0;
	public int frameMovedThreshold = 0;
	
	public float tapTime = 0.3f;
	
	/// <summary>
	/// When true, an ended touch is a tap only if it lasted under tapTime. When false, any ended
	/// touch that the platform reports with taps counts.
	/// </summary>
	public bool overrideSingleTapTimeout = true;
	public float multiTapTimeout = 0.3f;
	
	public bool overrideMovedThreshold = true;
	
	private static bool debugInstance = false;
	public bool debugInput = false;
	
	
	public string fakeTouchAxis = "Shoot";
	private List<InputData> inputDataPool = new List<InputData>(32);
	private List<InputData> oldInputDataList = new List<InputData>(16);
	public List<InputData> inputDataList = new List<InputData>(16);
	
	public static InputType CurrentInputType { get { return InputManager.GetInstance().inputType; } }
	
	private static InputManager inputManagerInstance;
	public static InputManager GetInstance() {
		return inputManagerInstance;
	}
	public static List<InputData> inputData { get { return InputManager.GetInstance().inputDataList; } }
	
	private InputData hoverData;
	public static InputData HoverData { get { return InputManager.GetInstance().hoverData; } }
	
	private InputData lastFakeMouseTouch;
	
	private float lastTapTimer;
	private int lastTapCount;
	
	// Use this for initialization
	void Start () {
		// Created before the singleton check, so a duplicate that destroys itself still has a
		// usable value.
		lastFakeMouseTouch = new InputData();
		hoverData = new InputData();
		if (inputManagerInstance != null) {
			if (inputManagerInstance != this) {
				if (debugInstance) Debug.Log("UIManager already exists. Deleting new UIManager and keeping the old one.");
				// Only the first instance survives. The static accessors then return that
				// instance, or throw a null reference if none has started yet.
				Destroy(gameObject);
			}
			return;
		}
		inputManagerInstance = this;
		
		// Fills the pool in advance so that the per-frame work normally reuses objects instead of
		// allocating.
		for (int i = 0; i < 32; i++) {
			inputDataPool.Add(new InputData());
		}
	}
	
	// Update is called once per frame
	void Update () {
		switch (inputType) {
		case InputType.MouseInput:
			HoverDataUpdate();
			TouchUpdate();
			break;
		case InputType.TouchInput:
			TouchUpdate();
			break;
		}
	}
	
	/// <summary>
	/// Mouse position is tracked every frame even with no button down. The previous hover entry
	/// goes back to the pool.
	/// </summary>
	private void HoverDataUpdate() {
		InputData continuingInput = GetNewInputData();
		
		continuingInput.position = Input.mousePosition;
		continuingInput.deltaTime = Time.deltaTime;
		continuingInput.totalTime = Time.deltaTime;
		continuingInput.phaseTime = Time.deltaTime;
		
		if (hoverData != null) {
			// hoverData is non-null here, since Start creates it, so delta is measured against the
			// last frame's mouse position.
			continuingInput.deltaPosition = continuingInput.position - hoverData.position;
		}
		else {
			continuingInput.deltaPosition = Vector3.zero;
		}
		
		continuingInput.phase = TouchPhase.Ended;
		continuingInput.id = 0;
		continuingInput.type = InputData.InputDataType.Mouse;
		continuingInput.frameCount = 0;
		continuingInput.tapCount = 0;
		
		continuingInput.valid = (inputType == InputType.MouseInput);
		
		hoverData.valid = false;
		inputDataPool.Add(hoverData);
		hoverData = continuingInput;
	}
	
	/// <summary>
	/// Removing from the front shifts the list each time. An empty pool falls back to a new
	/// allocation.
	/// </summary>
	private InputData PopInputData() {
		InputData data;
		if (inputDataPool.Count > 0) {
			data = inputDataPool[0];
			inputDataPool.RemoveAt(0);
		}
		else {
			data = new InputData();
		}
		return data;
	}
	
	private InputData GetNewInputData() {
		InputData newData = PopInputData();
		newData.Initialise();
		return newData;
	}
	
	private InputData GetNewInputData(Touch touch) {
		InputData newData = PopInputData();
		newData.Initialise(touch);
		return newData;
	}
	
	private InputData GetNewInputData(InputData inputData) {
		InputData newData = PopInputData();
		newData.Initialise(inputData);
		return newData;
	}
	
	private void TouchUpdate() {
		// Once the multi-tap window has expired, the next fake touch starts counting taps afresh,
		// so its release reports one tap.
		lastTapTimer -= Time.deltaTime;
		if (lastTapTimer < 0f) {
			lastTapCount = 0;
		}
		
		// Rotates the buffers. Entries from two frames ago return to the pool, last frame's become
		// the old list and the current list is refilled. Any reference kept longer than one frame
		// will therefore be reused.
		inputDataPool.AddRange(oldInputDataList);
		oldInputDataList.Clear();
		oldInputDataList.AddRange(inputDataList);
		inputDataList.Clear();
		
		InputData fakeMouseTouch = GetNewInputData();
		// The mouse imitates a touch only while the fake axis is held and no real finger is down.
		if (Input.GetAxisRaw(fakeTouchAxis) > 0.1f && Input.touchCount <= 0) {
			if (debugInput) Debug.Log("DebugInput: frame: " + Time.frameCount + " Processing mouse input.");
			fakeMouseTouch.position = Input.mousePosition;
			fakeMouseTouch.startPosition = Input.mousePosition;
			fakeMouseTouch.deltaTime = Time.deltaTime;
			fakeMouseTouch.totalTime = Time.deltaTime;
			fakeMouseTouch.phaseTime = Time.deltaTime;
			fakeMouseTouch.deltaPosition = Vector3.zero;
			fakeMouseTouch.phase = TouchPhase.Began;
			fakeMouseTouch.id = 0;
			fakeMouseTouch.type = InputData.InputDataType.FakeMouseTouch;
			fakeMouseTouch.frameCount = 1;
			fakeMouseTouch.tapCount = lastTapCount;
			fakeMouseTouch.valid = true;
			
			// Carries start position, total time and frame count across frames. The phase this
			// frame ends in is compared with the previous one, so phaseTime adds up only while the
			// phase is unchanged.
			if (lastFakeMouseTouch != null && lastFakeMouseTouch.valid) {
				fakeMouseTouch.deltaPosition = fakeMouseTouch.position - lastFakeMouseTouch.position;
				fakeMouseTouch.startPosition = lastFakeMouseTouch.startPosition;
				fakeMouseTouch.totalDeltaPosition = fakeMouseTouch.position - fakeMouseTouch.startPosition;
				fakeMouseTouch.deltaTime = Time.deltaTime;
				fakeMouseTouch.totalTime = lastFakeMouseTouch.totalTime + Time.deltaTime;
				fakeMouseTouch.frameCount = lastFakeMouseTouch.frameCount + 1;
				
				if (fakeMouseTouch.totalDeltaPosition.sqrMagnitude > totalMovedThreshold * totalMovedThreshold &&
					fakeMouseTouch.deltaPosition.sqrMagnitude > frameMovedThreshold * frameMovedThreshold) {
					fakeMouseTouch.phase = TouchPhase.Moved;
				}
				else {
					fakeMouseTouch.phase = TouchPhase.Stationary;
				}
				
				if (fakeMouseTouch.phase == lastFakeMouseTouch.phase) {
					fakeMouseTouch.phaseTime = lastFakeMouseTouch.phaseTime + Time.deltaTime;
				}
				else {
					fakeMouseTouch.phaseTime = Time.deltaTime;
				}
			}
			
		}
		else if (!fakeMouseTouch.valid &&
			lastFakeMouseTouch != null && 
			lastFakeMouseTouch.valid &&
			lastFakeMouseTouch.phase != TouchPhase.Canceled &&
			lastFakeMouseTouch.phase != TouchPhase.Ended)
		{
			fakeMouseTouch.Initialise(lastFakeMouseTouch);
			fakeMouseTouch.processed = false;
			fakeMouseTouch.phase = TouchPhase.Ended;
			// A press shorter than tapTime counts as a tap and opens a window of multiTapTimeout.
			// For example, with 0.3 s, a second quick press within 0.3 s reports tapCount 2.
			if (fakeMouseTouch.totalTime < tapTime) {
				++fakeMouseTouch.tapCount;
				fakeMouseTouch.wasTap = true;
				lastTapCount = fakeMouseTouch.tapCount;
				lastTapTimer = multiTapTimeout;
			}
		}
		
		lastFakeMouseTouch = fakeMouseTouch;
		
		if (Input.touchCount > 0)
		{
			Touch[] touches = Input.touches;
			for (int i = 0; i < touches.Length; i++)
			{
				Touch touch = touches[i];
				InputData continuingInput = GetNewInputData(touch);
				continuingInput.frameCount = 1;
				
				bool inputExisted = false;
				TouchPhase oldPhase = TouchPhase.Canceled;
				float oldPhaseTime = 0f;
				// Matches by finger id against last frame's finger touches. A touch that is new or
				// has no match keeps its single-frame totals.
				for (int j = 0; j < oldInputDataList.Count; j++)
				{
					InputData oldInput = oldInputDataList[j];
					if (oldInput.id == continuingInput.id && oldInput.type == InputData.InputDataType.FingerTouch)
					{
						// A finger id reused after Ended or Canceled is a new touch and keeps its own
						// single-frame values.
						if (oldInput.phase == TouchPhase.Ended ||
							oldInput.phase == TouchPhase.Canceled)
						{
							break;
						}
						continuingInput.totalTime = oldInput.totalTime + continuingInput.deltaTime;
						
						inputExisted = true;
						oldPhase = oldInput.phase;
						oldPhaseTime = oldInput.phaseTime;
						continuingInput.startPosition = oldInput.startPosition;
						continuingInput.totalDeltaPosition = continuingInput.position - continuingInput.startPosition;
						continuingInput.deltaPosition = continuingInput.position - oldInput.position;
						continuingInput.frameCount = oldInput.frameCount + 1;
						break;
					}
				}
				
				if (continuingInput.phase == TouchPhase.Ended && continuingInput.tapCount > 0)
				{
					if (overrideSingleTapTimeout && continuingInput.totalTime < tapTime)
					{
						continuingInput.wasTap = true;
					}
					else if (!overrideSingleTapTimeout)
					{
						continuingInput.wasTap = true;
					}
				}
				
				if (overrideMovedThreshold)
				{
					if (continuingInput.phase == TouchPhase.Moved)
					{
						// Demotes platform Moved to Stationary when under either threshold. The
						// following check can promote it again only when both thresholds are
						// exceeded.
						if (continuingInput.totalDeltaPosition.sqrMagnitude < totalMovedThreshold * totalMovedThreshold ||
							continuingInput.deltaPosition.sqrMagnitude < frameMovedThreshold * frameMovedThreshold)
						{
							continuingInput.phase = TouchPhase.Stationary;
						}
					}
					
					if (continuingInput.phase == TouchPhase.Stationary)
					{
						if (continuingInput.totalDeltaPosition.sqrMagnitude > totalMovedThreshold * totalMovedThreshold &&
							continuingInput.deltaPosition.sqrMagnitude > frameMovedThreshold * frameMovedThreshold)
						{
							continuingInput.phase = TouchPhase.Moved;
						}
					}
				}
				
				// Phase time keeps adding up only while the phase is unchanged after the threshold
				// overrides.
				if (inputExisted && continuingInput.phase == oldPhase)
				{
					continuingInput.phaseTime = oldPhaseTime + continuingInput.deltaTime;
				}
				else
				{
					continuingInput.phaseTime = continuingInput.deltaTime;
				}
				
				inputDataList.Add(continuingInput);
				
				if (debugInput) {
					Debug.Log("DebugTouch: frame: " + Time.frameCount + " touches.Length: " + touches.Length);
					Debug.Log("Id: " + touch.fingerId);
					Debug.Log("Phase: " + touch.phase);
				}
			}
		} 
		
		if (fakeMouseTouch.valid) {
			if (debugInput) Debug.Log("DebugInput: frame: " + Time.frameCount + " Adding mouse input.");
			inputDataList.Add(fakeMouseTouch);
		}
		else {
			// An invalid fake touch is recycled and the link to the previous one is dropped, so
			// the next press starts fresh.
			inputDataPool.Add(fakeMouseTouch);
			fakeMouseTouch = null;
			lastFakeMouseTouch = null;
		}
		
		if (debugInput && inputDataList.Count > 0) {
			Debug.Log("DebugInput: frame: " + Time.frameCount + " inputDataList.Count: " + inputDataList.Count);
			for (int i = 0; i < inputDataList.Count; i++) {
				InputData input = inputDataList[i];
				Debug.Log("Id: " + input.id);
				Debug.Log("Phase: " + input.phase);
				Debug.Log("WasTap: " + input.wasTap);
			}
		}
	}
	
	/// <summary>
	/// The cleared entries are not put back in the pool, so later frames allocate new ones until
	/// the pool is refilled.
	/// </summary>
	public void Flush() {
		oldInputDataList.Clear();
		inputDataList.Clear();
	}
}
