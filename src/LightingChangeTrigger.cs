/*
 * Any collider entering this trigger cross-fades the shared day-night AnimationPlayer to the
 * chosen clip over fadeLength seconds.
 */
using UnityEngine;

public class LightingChangeTrigger : MonoBehaviour
{
	public AnimationClip dayNightAnimation;
	public float fadeLength = 0.3f;
	
	private AnimationPlayer dayNightCycle;
	
	void Awake()
	{
		dayNightCycle = DayNightCycle.GetInstance().GetComponent<AnimationPlayer>();
	}
	
	void OnTriggerEnter( Collider collider )
	{		
		dayNightCycle.CrossFadeAnimation( dayNightAnimation, fadeLength );
	}
}
