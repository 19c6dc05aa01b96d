using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Damages every Health with a collider within radius. It goes off when spawned, or after the delay
/// it is given, and then hands itself to its RecycleObject, if any.
/// </summary>
public class Explosion : MonoBehaviour
{
	public float radius = 5.0f;
	public float damage = 100.0f;
	public LayerMask damageLayers = -1;
	
	void OnSpawn()
	{
		InitiateExplosion(0.0f);
	}
	
	/// <summary>
	/// Calling it again before it goes off moves the explosion to the new delay.
	/// </summary>
	public void InitiateExplosion(float delay)
	{
		CancelInvoke("GoOff");
		Invoke("GoOff", delay);
	}
	
	void GoOff()
	{
		List<Health> damaged = new List<Health>();
		foreach (Collider hit in Physics.OverlapSphere(transform.position, radius, damageLayers.value))
		{
			Health health = hit.gameObject.GetComponentInParents<Health>();
			if (health != null && !damaged.Contains(health))
			{
				damaged.Add(health);
				health.TakeDamage(damage, false);
			}
		}
		
		RecycleObject recycleObject = GetComponent<RecycleObject>();
		if (recycleObject != null)
		{
			recycleObject.RecycleInSeconds(recycleObject.GetDelayLongest());
		}
	}
}
