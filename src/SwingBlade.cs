/*
 * Sets the playback speed and start time of this object's default animation clip from the
 * inspector values when it starts.
 */
using UnityEngine;

public class SwingBlade : MonoBehaviour
{
	public float animationOffset = 0.0f;
	public float animationSpeed = 1.0f;
	
	void Start()
	{
		string name = animation.clip.name;
		animation[name].speed = animationSpeed;
		animation[name].time = animationOffset;
	}
}
