/*
 * Base class for loot drops. Depending on its flags, death (reported through OnDamaged), rescue or
 * pickup leads to Drop, either directly or after dropDelay through Invoke. The base Drop rolls
 * dropChance and spawns one random entry of dropObjects from the object pool at this position plus
 * dropOffset. Subclasses override Drop and use the protected Drop(GameObject) to spawn.
 */
using UnityEngine;

public class DropItem : MonoBehaviour
{
    public GameObject[]	dropObjects;
    public bool dropOnDeath = false;
    public bool dropOnRescued = false;
	public bool dropOnPickedUp = false;
    public float dropChance = 1.0f;
	public float dropDelay = 0.0f;
	public bool autoPickupCoinsOverride;
	public Vector3 dropOffset = Vector3.zero;

	protected bool autoPickupCoins;

	public virtual void Awake ()
	{
	}
	
    void OnDamaged(Health.OnDamagedParameters parameters)
	{
		if(dropOnDeath && parameters.killed)
		{
			// The coin auto-pickup flag comes from the death event; rescue and pickup drops clear
			// it.
			autoPickupCoins = parameters.autoPickupCoins;

			if(dropDelay > 0.0f)
			{
				Invoke("Drop", dropDelay);
			}
			else
			{
				Drop();
			}
		}
	}

    void OnRescued()
    {
        if (dropOnRescued)
        {
			autoPickupCoins = false;
            Invoke("Drop", dropDelay);
        }
    }

	
    public virtual void Drop()
    {	
		if(dropObjects == null || dropObjects.Length == 0)
			return;
		
		// Same chance test as DropGun: the extra == 0 check makes a 0 chance never drop, even when
		// Random.value is exactly 0.
		if(Random.value > dropChance || dropChance == 0)
			return;
			
		int index = UnityEngine.Random.Range(0, dropObjects.Length);
		index = Mathf.Clamp(index, 0, dropObjects.Length - 1);
        
		Drop(dropObjects[index]);
    }
	
	protected GameObject Drop(GameObject dropObject)
	{
        if (dropObject == null)
        {
            Debug.LogWarning((gameObject.name + " " + GetType().Name + ".OnKill(): Trying to drop null object."));
            return null;
        }
    
        // Spawned from the object pool with this object's rotation.
        GameObject spawnedObject = ObjectPoolManager.InstantiatePooled(dropObject, transform.position + dropOffset, transform.rotation);
        
		return spawnedObject;
	}
    
    void OnPickedUp()
    {
        if (dropOnPickedUp)
        {
			autoPickupCoins = false;
            Invoke("Drop", dropDelay);
        }
    }
}
