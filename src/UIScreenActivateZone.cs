/*
 * Filters presses on the sibling UIElement by screen zone. The press is converted to viewport
 * coordinates and tested against the activateZoneMin to activateZoneMax box; when the result
 * disagrees with activateInside, the element ignores that input.
 */
using UnityEngine;

public class UIScreenActivateZone : MonoBehaviour
{
	public bool activateInside = true;
	public Vector3 activateZoneMin;
	public Vector3 activateZoneMax;
	
	private UIElement uiElement;
	private Bounds testBounds;
	
	private void Start()
	{
		activateZoneMin.z = -1.0f;
		activateZoneMax.z = 1.0f;
		
		testBounds.SetMinMax(activateZoneMin, activateZoneMax);
		uiElement = GetComponent<UIElement>();
	}
	
	public void OnInputDown(UIElementInputData inputData)
	{
		if (enabled == false)
			return;
		
		Vector3 viewportPos = inputData.cam.ScreenToViewportPoint(inputData.position);
		viewportPos.z = 0.0f;
		
		bool inside = testBounds.Contains(viewportPos);
		
		if (inside != this.activateInside)
		{
			uiElement.IgnoreInput(inputData);
		}
	}
}
