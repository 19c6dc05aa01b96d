using UnityEngine;

/// <summary>
/// Starts the Animation on this object on its default clip at a normalized start time and speed.
/// Start is public so a script can set the animation going again after reactivating the object.
/// </summary>
public class AnimationSetup : MonoBehaviour
{
	public float normalizedStartTime = 0.0f;
	public float speed = 1.0f;

	public void Start()
	{
		AnimationState state = animation[animation.clip.name];
		animation.Play(state.name);
		state.normalizedTime = normalizedStartTime;
		state.speed = speed;
	}
}
