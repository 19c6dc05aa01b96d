using UnityEngine;

// This class is just a container class for passing information about how to do a transition to another menu
[System.Serializable]
public class TransitionToMenuParameters
{
	public string menuName;
	public UIMenuManager.TransitionType transitionType;
	
	public UIMenuManager.StackOptions stackOption;
	public UIMenuManager.TransitionOptions transitionOption;
	
	public TransitionToMenuParameters()
	{
		menuName = string.Empty;
		transitionType = UIMenuManager.TransitionType.Forward;
		
		stackOption = UIMenuManager.StackOptions.Pop;
		transitionOption = UIMenuManager.TransitionOptions.TransitionBoth;
	}
	
	public TransitionToMenuParameters( string newMenuName, UIMenuManager.TransitionType newTransitionType, UIMenuManager.StackOptions newStackOption, UIMenuManager.TransitionOptions newTransitionOption )
	{
		menuName = newMenuName;
		transitionType = newTransitionType;
		
		stackOption = newStackOption;
		transitionOption = newTransitionOption;
	}
}
