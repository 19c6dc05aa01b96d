using UnityEngine;

/// <summary>
/// A thrown shell (e.g. the player's grenade): it is held at a release node, aimed at worldTarget
/// with the launch velocity that reaches it in flightTime under gravity, then fired. The owner calls
/// Update each frame.
/// </summary>
[System.Serializable]
public class BallisticShellParameters
{
	public GameObject shellPrefab;
	public GameObject trajectoryLinePrefab;
	public float flightTime = 1.0f;
	
	[HideInInspector]
	public Vector3 worldTarget;
	[HideInInspector]
	public Vector3 launchVelocity;
	
	private GameObject shellInstance;
	
	/// <summary>
	/// The shell held ready to fire; null once fired or destroyed.
	/// </summary>
	public GameObject ShellInstance
	{
		get { return shellInstance; }
	}
	
	public void Update()
	{
		if (shellInstance != null)
		{
			launchVelocity = TrajectoryCalculator.GetLaunchVelocity(shellInstance.transform.position, worldTarget, flightTime);
		}
	}
	
	/// <summary>
	/// Spawns the shell from the pool and holds it at the release node, out of the physics.
	/// </summary>
	public void SpawnShell(Transform releaseNode)
	{
		shellInstance = ObjectPoolManager.InstantiatePooled(shellPrefab, releaseNode.position, releaseNode.rotation);
		shellInstance.transform.parent = releaseNode;
		shellInstance.rigidbody.isKinematic = true;
	}
	
	/// <summary>
	/// The line shows this shell's trajectory from the release node.
	/// </summary>
	public void SpawnTrajectoryLine(Transform releaseNode)
	{
		GameObject line = ObjectPoolManager.InstantiatePooled(trajectoryLinePrefab, releaseNode.position, releaseNode.rotation);
		line.transform.parent = releaseNode;
		line.GetComponent<TrajectoryLine>().SetShellParameters(this);
	}
	
	/// <summary>
	/// Lets the held shell go into dynamicBin at the launch velocity for the current target, and
	/// sends it OnFire.
	/// </summary>
	public void FireShell(Transform dynamicBin)
	{
		Update();
		shellInstance.transform.parent = dynamicBin;
		shellInstance.rigidbody.isKinematic = false;
		shellInstance.rigidbody.velocity = launchVelocity;
		shellInstance.SendMessage("OnFire", SendMessageOptions.DontRequireReceiver);
		shellInstance = null;
	}
	
	/// <summary>
	/// Hands a shell still held back to the pool.
	/// </summary>
	public void DestroyShell()
	{
		if (shellInstance != null)
		{
			ObjectPoolManager.DestroyPooled(shellInstance);
			shellInstance = null;
		}
	}
}
