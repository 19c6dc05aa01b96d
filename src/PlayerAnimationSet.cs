using UnityEngine;

/// <summary>
/// A set of the player's animations, one clip a PlayerAnimation.PlayerAnimationType, in the enum's order.
/// </summary>
[System.Serializable]
public class PlayerAnimationSet
{
	public AnimationClip[] clips;
}
