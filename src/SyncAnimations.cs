/*
 * Drives the follower animations from the playback position of a leader clip. Each sync reads the
 * leader's time or normalized time, zeroes every listed follower clip's speed and writes the same
 * position to it. It syncs once in Start and then in every LateUpdate when enabled. OnPostLoad can
 * fill in a missing leader from a tagged object.
 */
using UnityEngine;
using System;

public class SyncAnimations : MonoBehaviour
{
	[Serializable]
	public class FollowerAnimation
	{
		public Animation animationNode;
		public AnimationClip[] animationsToSync;
	}
	
	public enum SyncTimeType
	{
		SyncTime,
		SyncNormalizedTime,
	}
	
	public Animation leaderAnimation;
	public AnimationClip leaderAnimationClip;
	public string leadAnimationTag = string.Empty;
	public SyncTimeType syncTimeType = SyncTimeType.SyncNormalizedTime;
	
	public FollowerAnimation[] followerAnimations;
	public bool syncOnStart = true;
	public bool synceOnUpdate = true;
	
	void SyncFollowerAnimations()
	{
		if(leaderAnimation == null || leaderAnimationClip == null || followerAnimations == null)
		{
			return;
		}
		
		// With SyncNormalizedTime, clips of different lengths stay at the same fraction; a leader
		// at 1s of a 2s clip gives 0.5, which puts a 4s follower at 2s.
		float time = (syncTimeType == SyncTimeType.SyncTime) 
				   ? leaderAnimation[leaderAnimationClip.name].time
				   : leaderAnimation[leaderAnimationClip.name].normalizedTime;
		
		for(int l=0; l<followerAnimations.Length; l++)
		{
			var follower = followerAnimations[l];
			
			for(int i=0; i<follower.animationsToSync.Length; i++)
			{
				var name = follower.animationsToSync[i].name;
				// With zero speed a follower never advances on its own and moves only when its
				// time is written here.
				follower.animationNode[name].normalizedSpeed = 0;
				follower.animationNode[name].speed = 0;
				
				switch(syncTimeType)
				{
				case SyncTimeType.SyncTime:
					follower.animationNode[name].time = time;
					break;
				case SyncTimeType.SyncNormalizedTime:
					follower.animationNode[name].normalizedTime = time;
					break;
				}
			}
		}
	}
	
	void Awake ()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		// The tag lookup runs only when no leader was assigned and a tag is set.
		if(leaderAnimation == null && leadAnimationTag != string.Empty)
		{
			var go = CachedUniqueTagObjectMap.GetObject(leadAnimationTag);
			if(go != null)
			{
				leaderAnimation = go.animation;
			}
		}
	}
	
	void Start()
	{
		if(syncOnStart)
		{
			SyncFollowerAnimations();
			
			for(int l=0; l<followerAnimations.Length; l++)
			{
				// Sample applies the times that were just written immediately, rather than waiting
				// for the next animation update.
				followerAnimations[l].animationNode.Sample();
			}
		}
	}
	
	void LateUpdate ()
	{
		if(synceOnUpdate)
		{
			SyncFollowerAnimations();
		}
	}
	
	
}
