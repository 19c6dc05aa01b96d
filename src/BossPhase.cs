using UnityEngine;

/// <summary>
/// One phase of a boss fight: it ends when all of its targets are killed. A phase that drives the
/// animation holds the boss's main animation until then.
/// </summary>
[System.Serializable]
public class BossPhase
{
	public Health[] targets;
	public bool drivesAnimation = true;
	
	private bool active = false;
	private int killed = 0;
	
	/// <summary>
	/// The boss hears each target's OnKill, which it reports back through ReportDead.
	/// </summary>
	public void Initialise(GameObject boss)
	{
		for (int i = 0; i < targets.Length; i++)
		{
			targets[i].AddKillListener(boss);
		}
	}
	
	/// <summary>
	/// Returns whether the phase drives the animation.
	/// </summary>
	public bool StartPhase()
	{
		active = true;
		killed = 0;
		return drivesAnimation;
	}
	
	public void EndPhase()
	{
		active = false;
	}
	
	public bool IsPhaseActive()
	{
		return active;
	}
	
	/// <summary>
	/// Counts a kill; returns true, and ends the phase, when it was the phase's last target.
	/// </summary>
	public bool ReportDead()
	{
		if (!active)
		{
			return false;
		}
		
		killed++;
		if (killed < targets.Length)
		{
			return false;
		}
		
		EndPhase();
		return true;
	}
}
