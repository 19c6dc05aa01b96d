/*
 * Gives static access to the UIMenuManager on the same GameObject and uses it as a popup stack.
 * ShowPopup moves forward to a popup and returns a component from the menu now on top, and Dismiss
 * pops only when the given popup is on top.
 */
using UnityEngine;

public class UIPopupMananger : MonoBehaviour 
{
	private static UIMenuManager popupMananger;

	public static UIMenuManager GetInstance()
	{
		return popupMananger;
	}

	void Awake ()
	{
		popupMananger = GetComponent(typeof(UIMenuManager)) as UIMenuManager;
	}

	/// <summary>
	/// Pop is the default stack option, so a new popup replaces the one on show instead of stacking
	/// over it.
	/// </summary>
	public static T ShowPopup<T>(string popupName, UIMenuManager.StackOptions stackOption = UIMenuManager.StackOptions.Pop) where T : Component
	{
		popupMananger.TransitionToMenu(popupName, UIMenuManager.TransitionType.Forward, stackOption);
		return popupMananger.GetCurrentMenu().GetComponent<T>();
	}

	public static T ShowPopup<T>(T popup, UIMenuManager.StackOptions stackOption = UIMenuManager.StackOptions.Pop) where T : Component
	{
		UIMenu menu = popup.GetComponent<UIMenu>();
		popupMananger.TransitionToMenu(menu, UIMenuManager.TransitionType.Forward, stackOption);
		return popupMananger.GetCurrentMenu().GetComponent<T>();
	}
	
	public static void Dismiss<T>(T popup) where T : Component
	{
		UIMenu currentMenu = popupMananger.GetCurrentMenu();
		
		if(currentMenu != null && currentMenu.gameObject == popup.gameObject)
		{
			popupMananger.PopTransitionMenu();
		}
	}


}
