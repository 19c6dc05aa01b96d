/*
 * Plays on or off animations on an object found by tag when menu transitions arrive, filtered by
 * transition direction. The object is looked up after post-load and again when a transition finds
 * it still missing.
 */
using UnityEngine;

public class StartScreenChopperActivator : MonoBehaviour 
{
	public AnimationClip transitionOnAnimation;	
	public AnimationClip transitionOffAnimation;	
	private GameObject chopper;
	public bool reverseOn;
	public string startScreenChopperTag = "StartScreenChopper";
	public UIMenuManager.TransitionType offOnTransition = UIMenuManager.TransitionType.Back;
	
	private void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	
	private void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	
	public void OnPostLoad()
	{
		chopper = CachedUniqueTagObjectMap.GetObject(startScreenChopperTag);
	}
	
	private void OnTransitionOn(UIMenuManager.TransitionType direction)
	{
		// With reverseOn false the on clip plays for every direction except offOnTransition; with
		// reverseOn true it plays only for offOnTransition.
		if( (reverseOn==false && direction == offOnTransition) || (reverseOn==true && direction != offOnTransition) )
		{
			return;
		}
		if(chopper == null)
		{
			chopper = CachedUniqueTagObjectMap.GetObject(startScreenChopperTag);
		}
		
		if( chopper != null && chopper.animation != null && transitionOnAnimation!=null )
		{
			chopper.animation.CrossFade(transitionOnAnimation.name);
		}
	}
	
	private void OnTransitionOff(UIMenuManager.TransitionType direction)
	{
		// The off clip plays only for offOnTransition, whatever reverseOn says.
		if( direction != offOnTransition)
		{
			return;
		}
		if(chopper == null)
		{
			chopper = CachedUniqueTagObjectMap.GetObject(startScreenChopperTag);
		}
		if( chopper != null && chopper.animation != null && transitionOffAnimation!=null )
		{
			chopper.animation.CrossFade(transitionOffAnimation.name);
		}
	}
}
