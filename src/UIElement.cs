using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Makes its GameObject a piece of touchable UI. Each frame the inputs InputManager reports are
/// hit-tested on the collider of every enabled element, through its camera, and served to the
/// elements nearest first, as messages to the element's GameObject with a UIElementInputData:
/// OnInputDown when an input begins on the element; then, for that input only, OnInputMoved and
/// OnInputStationary; at its end OnInputUp, and OnInputTapped when it was a tap, if released on the
/// element, or else OnInputCanceled. The mouse sends OnInputHoverBegin and OnInputHoverEnd as it
/// comes over the element and leaves it. An input a widget marks processed goes no further, and
/// stays processed in InputManager's list for the rest of the frame. A disabled element, or any
/// element while a menu transition keeps input out, sends nothing.
/// </summary>
public class UIElement : MonoBehaviour
{
	public enum UIElementState
	{
		Normal,
		Disabled
	}

	/// <summary>
	/// The camera the element is seen through; when unset, the camera tagged UICamera.
	/// </summary>
	public Camera uiCamera;
	public Animation animationComponent;

	public event Action<UIElement> onStateChanged;

	private UIElementState state = UIElementState.Normal;
	public UIElementState State { get { return state; } }

	private static List<UIElement> elements = new List<UIElement>();
	private static int servedFrame = -1;

	private List<int> heldInputs = new List<int>();
	private bool hovering;
	private UIElementInputData elementInputData = new UIElementInputData();

	void OnEnable()
	{
		elements.Add(this);
	}

	void OnDisable()
	{
		elements.Remove(this);
		heldInputs.Clear();
		hovering = false;
	}

	public void Enable(bool instantTransition = false)
	{
		SetState(UIElementState.Normal, instantTransition);
	}

	public void Disable(bool instantTransition = false)
	{
		SetState(UIElementState.Disabled, instantTransition);
	}

	/// <summary>
	/// Plays the animationComponent clip named after the new state ("Normal" or "Disabled") if it
	/// has one; an instant transition jumps to the clip's end. Disabling drops the inputs held.
	/// </summary>
	private void SetState(UIElementState newState, bool instantTransition)
	{
		state = newState;
		if (state == UIElementState.Disabled)
		{
			heldInputs.Clear();
			hovering = false;
		}

		string clipName = state.ToString();
		if (animationComponent != null && animationComponent[clipName] != null)
		{
			animationComponent.Play(clipName);
			if (instantTransition)
			{
				animationComponent[clipName].normalizedTime = 1.0f;
				animationComponent.Sample();
			}
		}

		if (onStateChanged != null)
		{
			onStateChanged(this);
		}
	}

	/// <summary>
	/// The element stops receiving this input until it ends, e.g. when a widget decides a press
	/// belongs to something else.
	/// </summary>
	public void IgnoreInput(UIElementInputData inputData)
	{
		heldInputs.Remove(inputData.id);
	}

	/// <summary>
	/// The first element to update in a frame serves every element, so that the nearest gets each
	/// input first.
	/// </summary>
	void Update()
	{
		if (servedFrame == Time.frameCount || InputManager.GetInstance() == null)
		{
			return;
		}
		servedFrame = Time.frameCount;

		UIMenuManager uiMenuManager = UIMenuManager.GetInstance();
		if (uiMenuManager != null && uiMenuManager.DontDetectInputBecauseOfTransition)
		{
			return;
		}

		UIElement[] enabledElements = elements.ToArray();
		List<InputData> inputs = InputManager.inputData;
		List<KeyValuePair<float, UIElement>> served = new List<KeyValuePair<float, UIElement>>();
		for (int i = 0; i < inputs.Count; i++)
		{
			InputData input = inputs[i];
			served.Clear();
			for (int j = 0; j < enabledElements.Length; j++)
			{
				UIElement element = enabledElements[j];
				float distance = element.HitDistance(input);
				if (element.state == UIElementState.Normal && (distance < float.MaxValue || element.heldInputs.Contains(input.id)))
				{
					served.Add(new KeyValuePair<float, UIElement>(distance, element));
				}
			}
			served.Sort((a, b) => a.Key.CompareTo(b.Key));

			for (int j = 0; j < served.Count && !input.processed; j++)
			{
				served[j].Value.Serve(input, served[j].Key < float.MaxValue);
			}
		}

		InputData hoverData = InputManager.HoverData;
		for (int j = 0; j < enabledElements.Length; j++)
		{
			UIElement element = enabledElements[j];
			bool over = element.state == UIElementState.Normal && hoverData.valid && element.HitDistance(hoverData) < float.MaxValue;
			if (over && !element.hovering)
			{
				element.Send("OnInputHoverBegin", hoverData);
			}
			else if (!over && element.hovering)
			{
				element.SendMessage("OnInputHoverEnd", SendMessageOptions.DontRequireReceiver);
			}
			element.hovering = over;
		}
	}

	private float HitDistance(InputData input)
	{
		if (uiCamera == null)
		{
			uiCamera = CachedUniqueTagObjectMap.GetObject(Constants.Tags.UICamera).camera;
		}

		RaycastHit hit;
		if (collider != null && collider.Raycast(uiCamera.ScreenPointToRay(input.position), out hit, float.MaxValue))
		{
			return hit.distance;
		}
		return float.MaxValue;
	}

	/// <summary>
	/// A new input is held when it begins on the element (a finger id used again starts over);
	/// only held inputs send the later messages.
	/// </summary>
	private void Serve(InputData input, bool over)
	{
		if (input.phase == TouchPhase.Began)
		{
			heldInputs.Remove(input.id);
			if (over)
			{
				heldInputs.Add(input.id);
				Send("OnInputDown", input);
			}
		}
		else if (!heldInputs.Contains(input.id))
		{
			return;
		}
		else if (input.phase == TouchPhase.Moved)
		{
			Send("OnInputMoved", input);
		}
		else if (input.phase == TouchPhase.Stationary)
		{
			Send("OnInputStationary", input);
		}
		else if (input.phase == TouchPhase.Ended && over)
		{
			Send("OnInputUp", input);
			// A widget may have ignored the input on its way up.
			if (input.wasTap && heldInputs.Contains(input.id))
			{
				Send("OnInputTapped", input);
			}
			heldInputs.Remove(input.id);
		}
		else
		{
			heldInputs.Remove(input.id);
			Send("OnInputCanceled", input);
		}
	}

	/// <summary>
	/// The world point lies on the plane through the element facing the camera, so a drag can be
	/// followed off the element.
	/// </summary>
	private void Send(string message, InputData input)
	{
		elementInputData.Initialise(input);
		elementInputData.cam = uiCamera;
		Vector3 screenPoint = input.position;
		screenPoint.z = uiCamera.WorldToViewportPoint(transform.position).z;
		elementInputData.worldPoint = uiCamera.ScreenToWorldPoint(screenPoint);

		SendMessage(message, elementInputData, SendMessageOptions.DontRequireReceiver);
		input.processed = elementInputData.processed;
	}
}
