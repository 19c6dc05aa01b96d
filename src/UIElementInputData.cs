using UnityEngine;

/// <summary>
/// The input a UIElement passes with each of its input messages: InputManager's entry, plus the
/// camera the element is seen through and the input's point in the world at the element's depth.
/// </summary>
public class UIElementInputData : InputData
{
	public Camera cam;
	public Vector3 worldPoint;

	/// <summary>
	/// A widget keeping a copy of the last input (UIDragScroll) keeps its world point too.
	/// </summary>
	public void Initialise(UIElementInputData other)
	{
		Initialise((InputData)other);
		cam = other.cam;
		worldPoint = other.worldPoint;
	}
}
