/*
 * Drives a boss through an ordered array of phases alongside one main animation clip. Awake
 * initialises every phase, registers both clips on the Animation component if they are missing,
 * and deactivates the object until StartSpawn shows it again and plays the main clip. StartPhase
 * ends the current phase and begins the next. A phase that drives the animation freezes the main
 * clip at speed 0 until OnKill gets a dead report, which resumes the clip. In either case the end
 * loop cross-fades in once the rest of the main clip has played.
 */
using UnityEngine;

public class MultiPhaseBossController : MonoBehaviour
{
	public BossPhase[] phases;
	public Animation animationNode;
	public AnimationClip mainAnimation;
	public AnimationClip endLoopingAnimation;
	private int currentPhase;
	
	public void Awake()
	{
		for(int i=0; i<phases.Length; i++)
		{
			phases[i].Initialise( gameObject );
		}
		
		if( animationNode == null )
		{
			// Falls back to the legacy Animation component on this GameObject.
			animationNode = animation;
		}
		
		if( mainAnimation != null && animationNode[mainAnimation.name] == null )
		{
			animationNode.AddClip( mainAnimation, mainAnimation.name );
		}
		
		if( endLoopingAnimation != null && animationNode[endLoopingAnimation.name] == null )
		{
			animationNode.AddClip( endLoopingAnimation, endLoopingAnimation.name );
		}
		
		// The boss stays inactive after Awake until StartSpawn reactivates it.
		gameObject.SetActive(false);
	}
	
	public void StartSpawn()
	{
		gameObject.SetActive(true);
		// Playback is deferred through a zero-delay Invoke instead of calling Spawn directly.
		Invoke ("Spawn", 0.0f);
	}
	
	public void Spawn()
	{
		animationNode.Play( mainAnimation.name );
	}
	
	public void Disable()
	{
		// This deactivates the parent object, so everything under that parent is hidden together
		// with the boss.
		transform.parent.gameObject.SetActive(false);
	}
	
	public void EndPhase()
	{
		this.CancelInvoke();
		phases[currentPhase].EndPhase();
	}
	
	public void StartPhase( int newPhase )
	{
		// Cancels any pending Spawn or PlayEndLoop before switching, so a stale end loop cannot
		// fire during the new phase.
		this.CancelInvoke();
		
		// boss is dead?
		if( newPhase >= phases.Length ) return;
		
		// currentPhase starts at 0, so the first call checks phase 0 before replacing it.
		if( phases[currentPhase].IsPhaseActive() )
		{
			phases[currentPhase].EndPhase();
		}
		
		currentPhase = newPhase;
		
		// phase drives animation?
		if( phases[newPhase].StartPhase() == true && animationNode[mainAnimation.name].enabled )
		{
			// when player wins animation will unfreeze and continue/complete
			animationNode[mainAnimation.name].speed =  0;
		}
		// phase doesnt drive animation
		else
		{
			// The delay is the unplayed part of the main clip: at normalizedTime 0.25 on an
			// 8-second clip, (1 - 0.25) * 8 = 6 seconds.
			Invoke( "PlayEndLoop", (1.0f - animationNode[mainAnimation.name].normalizedTime) * mainAnimation.length );
		}
	}

	public void PlayEndLoop()
	{
		if(endLoopingAnimation != null)
		{
			animationNode.CrossFade(endLoopingAnimation.name, 0.5f);
		}
	}
	
	public void OnKill(bool gameOver)
	{
		// phase reports dead: resume the frozen animation and queue the end loop
		if( phases[currentPhase].ReportDead() == true && animationNode[mainAnimation.name].enabled )
		{
			this.CancelInvoke();
			animationNode[mainAnimation.name].speed =  1;
			
			// Restoring speed 1 resumes the clip from its frozen point, and the same remainder
			// formula times the end loop.
			Invoke( "PlayEndLoop", (1.0f - animationNode[mainAnimation.name].normalizedTime) * mainAnimation.length );
		}
	}
}
