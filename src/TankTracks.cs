/*
 * Plays the track animation at a speed taken from a named child rigidbody's motion, updated each
 * physics step. Awake finds the body under searchTransform, or under this object when none is set,
 * and falls back to this object's own Animation. OnKill freezes the tracks and disables the
 * component until OnSpawn enables it again.
 */
using UnityEngine;
using System;

public class TankTracks : MonoBehaviour
{
	public AnimationClip tracksAnimation;
	public Animation[] animationNodes;
	public Transform searchTransform = null;
	public String tracksObjectName = "CharlieRigidbody";
	public float animationSpeedFactor = 0.2f;
	public float animationRotateFactor = 1.0f;
	public Transform enabledHack = null;
	
	private Transform tracksBody = null;
	
	void Awake()
	{
		if(searchTransform == null)
		{
			searchTransform = transform;
		}
		tracksBody = searchTransform.FindChildRecursive(tracksObjectName);
		if(animationNodes == null || animationNodes.Length == 0)
		{
			animationNodes = new Animation[] { animation };
		}
	}
	
	void OnSpawn()
	{
		enabled = true;
	}
	
	void OnKill(bool gameOver)
	{
		for(int i=0; i<animationNodes.Length; ++i)
		{
			if(animationNodes[i] != null)
			{
				animationNodes[i][tracksAnimation.name].speed = 0.0f;
			}
		}
		enabled = false;
	}
	
	void FixedUpdate()
	{
		if(enabledHack != null){
			// Skips every update while enabledHack's local x is below 0.5.
			if(enabledHack.localPosition.x < 0.5f){
				return;
			}
		}
		
		float speed = 0.0f;
		if(tracksBody.rigidbody != null)
		{
			// Forward speed plus yaw rate, each scaled; a forward speed of 10 and a yaw rate of 1
			// rad/s with the default factors give 10 × 0.2 + 1 × 1 = 3.
			speed = Vector3.Dot(tracksBody.rigidbody.velocity, tracksBody.forward) * animationSpeedFactor
				+ tracksBody.rigidbody.angularVelocity.y * animationRotateFactor;
		}
		
		for(int i=0; i<animationNodes.Length; ++i)
		{
			Animation anim = animationNodes[i];
			if(anim != null)
			{
				anim[tracksAnimation.name].speed = speed;
			}
		}
	}
}
