/*
 * Connects a trigger zone to a tagged UI element. When the hero's main collider enters or leaves
 * the zone, the zone reports it to the player's PlayerMovement, which can then call Enable,
 * Disable, GestureTrigger or the help methods. References are resolved in OnPostLoad, which Awake
 * registers.
 */
using UnityEngine;

public class UIElementEnabler : MonoBehaviour
{
	public string uiElementTag;
	public string childName;
	public bool triggerWithGesture = true;
	public bool helpWhenStuck = true;
	
	private UIButton button;
	PlayerMovement playerMovement = null;
	UIElement uiElement;

	void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		// The element is looked up by childName, not by uiElementTag.
		GameObject uiElementObj = CachedUniqueTagObjectMap.GetObject(childName);
		
		if (uiElementObj == null) 
			Debug.LogError("UIElementEnabler.Awake() cannot find tagged object " + childName);
		else
		{
			uiElement = uiElementObj.GetComponent<UIElement>();
			button = uiElementObj.GetComponent<UIButton>();
		}
		// This also logs when the tagged object was missing, because uiElement then stays unset.
		if( uiElement == null )
			Debug.LogError("UIElementEnabler.Awake() cannot find uiElement on tagged object " + childName);

		
		playerMovement = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerMovement>();
	}
	
	public void Enable()
	{
		Enable(false);
	}
	
	public void Enable(bool instantTransition)
	{
		// The null check makes calls before OnPostLoad, or after a failed lookup, do nothing.
		if(uiElement != null)
			uiElement.Enable(instantTransition);
	}
	
	public void Disable()
	{
		Disable(false);
	}
	
	public void Disable(bool instantTransition)
	{
		if(uiElement != null)
			uiElement.Disable(instantTransition);	
	}
	
	void OnTriggerEnter(Collider otherCollider)
	{
		if(otherCollider.tag != "HeroMainCollider")
			return;
		
		playerMovement.OnUIEnablerZoneEnter(this);
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if(otherCollider.tag != "HeroMainCollider")
			return;
		
		playerMovement.OnUIEnablerZoneExit(this);
        // Help is always hidden when the hero leaves the zone.
        HideHelp();
	}
	
	public void GestureTrigger()
	{
		// Fires the button's down event only when gestures are allowed and a button was found.
		if(triggerWithGesture && button != null)
			if (button.onDownEvent != null)
				button.onDownEvent.Fire();
	}
	
	public void ShowHelp()
	{
		// DontRequireReceiver avoids an error when no component on the element handles the
		// message.
		uiElement.SendMessage("DisplayHelp", SendMessageOptions.DontRequireReceiver);
	}
	
	public void HideHelp()
	{
		uiElement.SendMessage("HideHelp", SendMessageOptions.DontRequireReceiver);
	}
}
