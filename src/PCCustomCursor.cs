/*
 * Draws a custom cursor by moving this object to the mouse, or on mobile platforms to a single
 * touch, in the UI camera's world space, showing either the pointer or the crosshair renderers.
 * The on or off choice is kept in the CURSOR PlayerPrefs key; Start reads it, and TurnOnCursor and
 * TurnOffCursor write it only when save is true. Turning the cursor on reapplies the remembered
 * state through SetCursorState; turning it off hides both sets.
 */
using UnityEngine;
using System.Collections.Generic;

public class PCCustomCursor : MonoBehaviour
{
	public enum CursorState
	{
	    Pointer,
	    Crosshair
	}

	/// <summary>
	/// Last woken cursor; the static helpers do nothing when none exists.
	/// </summary>
	static PCCustomCursor instance;
	public Transform crosshair;
    public Transform pointer;
    public Transform cursorPosition;
	public Camera uiCamera;
	public bool dontUseCustomCursorOverride = false;
    public bool useCustomCursor;
    public bool alwaysShowScreenCursor;
    public float zCursorWorldDepth = 0.01f;

    Vector3 previousPosition = Vector3.zero;

    private CursorState cursorState;

	Renderer[] pointerRenderers;
	Renderer[] crosshairRenderers;

	private InputManager inputManager;

	public bool useForPowerWeapons = true;

	public AnimationClip shootAnimation;
	public Animation crosshairAnimationNode;
	private string shootAnomationName;

	void Awake()
	{
		instance = this;

		if (pointer != null)
			pointerRenderers = pointer.GetComponentsInChildren<Renderer>();
		if (crosshair != null)
			crosshairRenderers = crosshair.GetComponentsInChildren<Renderer>();

		// Requires shootAnimation to be assigned, since its name is read without a check.
		shootAnomationName = shootAnimation.name;
	}

	public void Shoot()
	{
		if (crosshairAnimationNode != null)
		{
			// If the shoot clip is already running it is rewound to the start instead of being
			// played again.
			if (crosshairAnimationNode[shootAnomationName].enabled)
				crosshairAnimationNode[shootAnomationName].time = 0;
			else
				crosshairAnimationNode.Play(shootAnomationName);
		}
	}

	// Use this for initialization
	void Start ()
	{
		if (dontUseCustomCursorOverride)
		{
			// Disabling the component stops LateUpdate from moving the cursor.
			enabled = false;
			return;
		}

		// A missing CURSOR key or any stored value other than 0 means the custom cursor is on.
		useCustomCursor = true;
		if (PlayerPrefs.HasKey("CURSOR") && PlayerPrefs.GetInt("CURSOR") == 0)
			useCustomCursor = false;
		
		if (useCustomCursor)
			TurnOnCursor(false);
		else
			TurnOffCursor(false);
		
		SetCursorState(cursorState);
	}

	void OnEnable()
	{
		// OnEnable runs before Start, so on the first enable it uses the serialized
		// useCustomCursor; Start then applies the saved choice.
		if (dontUseCustomCursorOverride)
		{
			enabled = false;
			return;
		}

		if (useCustomCursor)
			TurnOnCursor(false);
		else
			TurnOffCursor(false);

		SetCursorState(cursorState);
	}


	// Update is called once per frame
	void LateUpdate ()
	{
		if (useCustomCursor)
		{
			// Handle mouse pointer

			if (uiCamera == null)
				return;

			Vector3 mousePosition = Vector3.zero;
			if (Platforms.platform == Platform.iOS || Platforms.platform == Platform.GooglePlay || Platforms.platform == Platform.Amazon)
			{
	            List<InputData> inputData = InputManager.inputData;

	            // Exactly one touch moves the cursor; with no touches or several it stays at the
	            // last single-touch position, which starts at the screen origin.
	            if (inputData != null && inputData.Count == 1) {
	            		previousPosition = mousePosition = inputData[0].position;
				} else {
					mousePosition = previousPosition;
				}

			}
			else
			{
				mousePosition = Input.mousePosition;
			}

			// ScreenToWorldPoint takes z as the distance in front of the camera, so the cursor
			// sits zCursorWorldDepth units in front of the UI camera.
			mousePosition.z = zCursorWorldDepth;
			transform.position = uiCamera.ScreenToWorldPoint(mousePosition);
		}
	}

	public static void SetCursorStateStatic(CursorState state)
	{
		if (instance != null)
			instance.SetCursorState(state);
	}

    public static void TurnOnCursorStatic(bool save)
	{
		if (instance != null)
			instance.TurnOnCursor(save);
	}

    public void TurnOnCursor(bool save)
	{
		useCustomCursor = true;
        if (save)
            PlayerPrefs.SetInt("CURSOR", 1);
		// The hardware cursor is hidden unless alwaysShowScreenCursor is set.
		Screen.showCursor = alwaysShowScreenCursor;
		SetCursorState(cursorState);
	}

    public static void TurnOffCursorStatic(bool save)
    {
        if (instance != null)
            instance.TurnOffCursor(save);
    }

    public void TurnOffCursor(bool save)
	{
		useCustomCursor = false;
        if (save)
            PlayerPrefs.SetInt("CURSOR", 0);
		Screen.showCursor = true;

		if (pointerRenderers != null && pointerRenderers.Length > 0)
		{
			for (int i=0; i<pointerRenderers.Length; ++i)
				pointerRenderers[i].enabled = false;
		}
		if (crosshairRenderers != null && crosshairRenderers.Length > 0)
		{
			for (int i=0; i<crosshairRenderers.Length; ++i)
				crosshairRenderers[i].enabled = false;
		}
	}

	public void SetCursorState(CursorState newState)
	{
		cursorState = newState;

		// With the custom cursor on, only the set matching cursorState is shown; with it off both
		// sets are hidden, though the state is still remembered.
		if (useCustomCursor && cursorState == CursorState.Pointer) {
			if (pointerRenderers != null && pointerRenderers.Length > 0) {
				for (int i = 0; i < pointerRenderers.Length; ++i)
					pointerRenderers[i].enabled = true;
			}

		} else {
			if (pointerRenderers != null && pointerRenderers.Length > 0) {
				for (int i = 0; i < pointerRenderers.Length; ++i)
					pointerRenderers[i].enabled = false;
			}
		}

		if (useCustomCursor && cursorState == CursorState.Crosshair) {
			if (crosshairRenderers != null && crosshairRenderers.Length > 0) {
				for (int i = 0; i < crosshairRenderers.Length; ++i)
					crosshairRenderers[i].enabled = true;
			}
		} else {
			if (crosshairRenderers != null && crosshairRenderers.Length > 0) {
				for (int i = 0; i < crosshairRenderers.Length; ++i)
					crosshairRenderers[i].enabled = false;
			}
		}
	}
}
