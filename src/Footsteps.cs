/*
 * Plays a footstep sound whenever the listed looping animations pass set left-foot and right-foot
 * times within their cycle. Start caches an AnimationState for each clip from the named child's
 * Animation, or else from this object's own. LateUpdate then checks every cached state each frame,
 * and when PlayWhenOnScreenOnly is set it checks only while this object's renderer is visible.
 */
using UnityEngine;
using System.Collections.Generic;

public class Footsteps : MonoBehaviour
{
	public AnimationClip[] footstepAnimations;

	public float leftFootTime;
	public float rightFootTime;

	public string animationNodeName;

	public AudioClip[] footStepSounds;
	public float minPitch = 1f;
	public float maxPitch = 1f;

	List<AnimationState> footStepAnimationStates = new List<AnimationState>();

	public AudioSource  audioSource;

	public bool PlayWhenOnScreenOnly = false;
	bool visible = false;

	Animation animationNode = null;

	void Awake()
	{
		if(animationNodeName != null && animationNodeName != string.Empty)
			animationNode = TransformExtensions.FindChildRecursive(transform, animationNodeName).GetComponent<Animation>();
	}

	void Start()
	{
		visible = false;
		
		if(animationNode == null)
			animationNode = animation;

		if(audioSource == null)
			audioSource = audio;

		for(int i = 0; i < footstepAnimations.Length; i++)
		{
			footStepAnimationStates.Add(animationNode[footstepAnimations[i].name]);
		}
	}

	void OnBecameVisible() 
	{
		visible = true;
	}

	void OnBecameInvisible() 
	{
		visible = false;
	}

	void LateUpdate()
	{
		if(!visible && PlayWhenOnScreenOnly) return;
		
		for(int i = 0; i < footStepAnimationStates.Count; i++)
		{
			AnimationState animationState = footStepAnimationStates[i];

			// Random.Range with int arguments excludes the upper bound, so this picks a clip index
			// from 0 to Length - 1.
			int soundIndex = Mathf.Min(Random.Range(0, footStepSounds.Length), (footStepSounds.Length - 1));
			AudioClip soundAudioclip = footStepSounds[soundIndex];

			// The modulo folds a looping time into one cycle: a normalizedTime of 2.3 on a 1.2 s
			// clip gives 0.3, so currentTime is 0.36 s.
			float normalisedTime = animationState.normalizedTime % 1f;
			float currentTime = normalisedTime * animationState.length;

			// A step sounds when the foot time lies between last frame's time (currentTime -
			// deltaTime) and this frame's, so each foot time is crossed at most once per cycle.
			if( currentTime - Time.deltaTime < leftFootTime && currentTime >= leftFootTime)
			{
				// The pitch is picked per step between minPitch and maxPitch. The defaults of 1
				// and 1 keep it at 1.
				audioSource.pitch = Random.Range(minPitch, maxPitch);
				audioSource.clip = soundAudioclip;
				audioSource.PlayOneShot(soundAudioclip);
			}

			if( currentTime - Time.deltaTime < rightFootTime && currentTime >= rightFootTime)
			{
				audioSource.pitch = Random.Range(minPitch, maxPitch);
				audioSource.clip = soundAudioclip;
				audioSource.PlayOneShot(soundAudioclip);
			}
		}
	}
}
