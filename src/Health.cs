using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Hit points of the player, an enemy or a hostage. Each hit sends OnDamaged to this object; the hit
/// that empties it also sends OnKill (gameOver when this is the player) to this object and to its kill
/// listeners, and an enemy's adds one to the scene's body count. It is full again when spawned from
/// the pool or when the player respawns.
/// </summary>
public class Health : MonoBehaviour
{
	/// <summary>
	/// What the OnDamaged message carries.
	/// </summary>
	public class OnDamagedParameters
	{
		public float damage;
		/// <summary>
		/// True only for the hit that killed.
		/// </summary>
		public bool killed;
		/// <summary>
		/// Whether the coins the kill drops are picked up without being touched.
		/// </summary>
		public bool autoPickupCoins;
	}
	
	public float maxHealth = 100.0f;
	
	private float health;
	private bool invincible = false;
	private List<GameObject> killListeners = new List<GameObject>();
	
	void Awake()
	{
		health = maxHealth;
	}
	
	public void AddKillListener(GameObject listener)
	{
		killListeners.Add(listener);
	}
	
	public bool Alive()
	{
		return health > 0.0f;
	}
	
	/// <summary>
	/// A dead or invincible object still receives OnDamaged for each hit, the invincible one with no
	/// damage.
	/// </summary>
	public void TakeDamage(float damage, bool autoPickupCoins)
	{
		OnDamagedParameters parameters = new OnDamagedParameters();
		parameters.damage = invincible ? 0.0f : damage;
		parameters.autoPickupCoins = autoPickupCoins;
		parameters.killed = Alive() && health <= parameters.damage;
		health = Mathf.Max(0.0f, health - parameters.damage);
		
		SendMessage("OnDamaged", parameters, SendMessageOptions.DontRequireReceiver);
		
		if (parameters.killed)
		{
			bool gameOver = gameObject.tag == "Player";
			SendMessage("OnKill", gameOver, SendMessageOptions.DontRequireReceiver);
			for (int i = 0; i < killListeners.Count; i++)
			{
				killListeners[i].SendMessage("OnKill", gameOver, SendMessageOptions.DontRequireReceiver);
			}
			
			GameObject bodyCounter = gameObject.tag == "Charlie" ? CachedUniqueTagObjectMap.GetObject("BodyCounter") : null;
			if (bodyCounter != null)
			{
				bodyCounter.GetComponent<StatCounter>().Increment();
			}
		}
	}
	
	void Invincible(bool newInvincible)
	{
		invincible = newInvincible;
	}
	
	void OnSpawn()
	{
		health = maxHealth;
	}
	
	void OnRespawn(bool respawn)
	{
		health = maxHealth;
	}
}
