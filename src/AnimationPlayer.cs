using UnityEngine;

/// <summary>
/// Cross-fades the Animation on this object to one of its clips.
/// </summary>
public class AnimationPlayer : MonoBehaviour
{
	public void CrossFadeAnimation(AnimationClip clip, float fadeLength)
	{
		animation.CrossFade(clip.name, fadeLength);
	}
}
