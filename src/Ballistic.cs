using UnityEngine;

/// <summary>
/// Base of a round fired at a target point, optionally at a Shootable, to arrive after flightTime.
/// The subclass moves it from its launch and explodes it.
/// </summary>
public abstract class Ballistic : MonoBehaviour
{
	public float flightTime = 1.0f;
	/// <summary>
	/// The round takes fullCollisionLayer this long before it lands; until then it may pass what is
	/// near its launch.
	/// </summary>
	public float fullCollisionBufferTime = 0.2f;
	public int fullCollisionLayer;
	public GameObject explosionPrefab;
	
	protected Vector3 velocity;
	protected Vector3 launchPosition;
	protected float launchTime;
	protected bool launched = false;
	protected bool fullCollisionOn = false;
	protected Shootable shootableTarget;
	
	/// <summary>
	/// velocity is the straight line from here to target in flightTime.
	/// </summary>
	public void Launch(Vector3 target, Shootable newShootableTarget, int sprayId, PlayerGun.WeaponType weaponType)
	{
		shootableTarget = newShootableTarget;
		launchPosition = transform.position;
		launchTime = Time.time;
		velocity = (target - launchPosition) / flightTime;
		fullCollisionOn = false;
		launched = true;
		
		LaunchSpecific(target, sprayId, weaponType);
	}
	
	protected abstract void LaunchSpecific(Vector3 target, int sprayId, PlayerGun.WeaponType weaponType);
	
	/// <summary>
	/// Ends the flight: the explosion is spawned where the round is and the round goes back to the pool.
	/// </summary>
	protected Explosion Explode()
	{
		launched = false;
		GameObject explosion = ObjectPoolManager.InstantiatePooled(explosionPrefab, transform.position, Quaternion.identity);
		ObjectPoolManager.DestroyPooled(gameObject);
		return explosion.GetComponent<Explosion>();
	}
}
