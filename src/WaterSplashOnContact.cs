/*
 * A water trigger volume. Bodies that enter are slowed, non-player bodies that stay receive a
 * depth-based upward force, and the player reports an achievement instead. Splash or ripple
 * effects are spawned from a pool, rate-limited per collider by two dictionaries that record when
 * and where the last effect spawned. Exiting clears those records and resets the body's drag.
 */
using UnityEngine;
using System.Collections.Generic;

public class WaterSplashOnContact : MonoBehaviour
{
	public GameObject splashEffect;
	public GameObject rippleEffect;

	public float minSplashInterval = 0.2f;
	public float minSplashSpeed = 0.2f;
	public float minRippleInterval = 0.2f;

	/// <summary>
	/// Upward acceleration at full strength, scaled down by how far below the surface the body is.
	/// </summary>
	private Vector3 waterUpForce = new Vector3(0.0f, 150.0f, 0.0f);

	/// <summary>
	/// Entries are added on a collider's first stay and removed on exit, so both dictionaries
	/// always hold the same keys.
	/// </summary>
	Dictionary<Collider, float> canSpawnListTimer = new Dictionary<Collider, float>(10);
	Dictionary<Collider, Vector3> canSpawnListPosition = new Dictionary<Collider, Vector3>(10);

	void OnTriggerEnter(Collider otherCollider)
	{
		if (otherCollider.attachedRigidbody != null)
		{
			if( otherCollider.attachedRigidbody.isKinematic == false )
			{
				// Only non-kinematic bodies are slowed; drag is added only to bodies that use
				// gravity.
				otherCollider.attachedRigidbody.velocity = otherCollider.attachedRigidbody.velocity / 2.0f;
			}

			if (otherCollider.attachedRigidbody.useGravity)
			{
				otherCollider.attachedRigidbody.drag = 3.0f;
				otherCollider.attachedRigidbody.angularDrag = 1.0f;
			}
		}

	}
	
	void OnTriggerStay(Collider otherCollider)
	{
		if (otherCollider.attachedRigidbody != null)
		{
			if (otherCollider.attachedRigidbody.tag != "Player")
			{
				// With the surface at y 0, a body at y -0.3 gets 0.3 times 150, an upward
				// acceleration of 45; depths beyond 0.5 cap at 75, and bodies above the surface
				// get none.
				float depthOffset = transform.position.y - otherCollider.attachedRigidbody.position.y;
				depthOffset = Mathf.Clamp(depthOffset, 0.0f, 0.5f);
				otherCollider.attachedRigidbody.AddForce(waterUpForce * depthOffset, ForceMode.Acceleration); // force should increase with depth!
			} 
			else
			{
			// Reported on every trigger stay step while the player is in the water.
			InGameAchievementManager.ReportAchievement("splash_around" , 1);
			}

			bool spawn = true;
			
			GameObject prefab = splashEffect;
			
			// On the first stay the collider is only recorded and spawn stays true, so a splash
			// appears at once and its time is re-stamped below.
			if( canSpawnListTimer.ContainsKey(otherCollider) )
			{
				// Displacement since the last spawn, over the time since it.
				Vector3 speed = (otherCollider.transform.position - canSpawnListPosition[ otherCollider ]) / (Time.time - canSpawnListTimer[ otherCollider ]);
				// Slow movers get ripples on their own interval. For example, moving 0.05 in 0.5
				// seconds gives 0.1, which is below 0.2 and so produces a ripple.
				if( speed.magnitude < minSplashSpeed )
				{
					prefab = rippleEffect;
					spawn = Time.time - canSpawnListTimer[ otherCollider ] >= minRippleInterval;
				}
				else
				{
					spawn = Time.time - canSpawnListTimer[ otherCollider ] >= minSplashInterval;
				}
			}
			else
			{
				canSpawnListTimer.Add( otherCollider, Time.time );
				canSpawnListPosition.Add( otherCollider, otherCollider.transform.position );
			}
			
			if( spawn )
			{
				// A missing prefab returns before the timer is updated, so no interval is counted
				// for that collider.
				if (prefab == null)
				{
					return;
				}

				Vector3 spawnPoint = otherCollider.transform.position;
				// Effects appear at the water surface height, directly above or below the
				// collider.
				spawnPoint.y = transform.position.y;
				
				ObjectPoolManager.InstantiatePooled(prefab, spawnPoint, Quaternion.identity);
				
				canSpawnListTimer[ otherCollider ] = Time.time;
				canSpawnListPosition[ otherCollider ] = otherCollider.transform.position;
			}
		}
	}
	
	void OnTriggerExit(Collider otherCollider)
	{
		if( canSpawnListTimer.ContainsKey(otherCollider) )
		{
			canSpawnListTimer.Remove( otherCollider );
		}
		
		if( canSpawnListPosition.ContainsKey(otherCollider) )
		{
			canSpawnListPosition.Remove( otherCollider );
		}
		if (otherCollider.attachedRigidbody != null)
		{
			// Resets to 0 drag and 0.05 angular drag whatever values the body had before it
			// entered.
			otherCollider.attachedRigidbody.drag = 0.0f;
			otherCollider.attachedRigidbody.angularDrag = 0.05f;
		}
	}
}
