using UnityEngine;

/// <summary>
/// The arena zone of the enemies ("Charlie") below it.
/// </summary>
public class CharlieZoneArenaActivator : MonoBehaviour
{
	/// <summary>
	/// Kills every living enemy in the zone, then deactivates the zone.
	/// </summary>
	public void KillAllCharlieAndDeactivate()
	{
		foreach (Health health in GetComponentsInChildren<Health>())
		{
			if (health.gameObject.tag == "Charlie" && health.Alive())
			{
				health.TakeDamage(health.maxHealth, false);
			}
		}
		
		gameObject.SetActive(false);
	}
}
