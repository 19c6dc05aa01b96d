using UnityEngine;

/// <summary>
/// Plays the player's animations by type on the object's Animation, with the clips of its set.
/// </summary>
public class PlayerAnimation : MonoBehaviour
{
	public enum PlayerAnimationType
	{
		Throw,
	}
	
	public PlayerAnimationSet animations;
	
	/// <summary>
	/// Plays the type's clip from its start, cross-fading from the current pose or not.
	/// </summary>
	public void PlayAnimation(PlayerAnimationType type, bool crossFade)
	{
		AnimationClip clip = animations.clips[(int)type];
		if (animation[clip.name] == null)
		{
			animation.AddClip(clip, clip.name);
		}
		
		animation.Stop(clip.name);
		if (crossFade)
		{
			animation.CrossFade(clip.name);
		}
		else
		{
			animation.Play(clip.name);
		}
	}
	
	public void SetAnimationSpeed(PlayerAnimationType type, float speed)
	{
		GetState(type).speed = speed;
	}
	
	public void SetAnimationTime(PlayerAnimationType type, float time)
	{
		GetState(type).time = time;
	}
	
	/// <summary>
	/// Seconds from the current time to the end of the clip.
	/// </summary>
	public float GetAnimationPlayTimeLeft(PlayerAnimationType type)
	{
		AnimationState state = GetState(type);
		return state.length - state.time;
	}
	
	private AnimationState GetState(PlayerAnimationType type)
	{
		return animation[animations.clips[(int)type].name];
	}
}
