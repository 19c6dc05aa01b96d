/*
 * Overrides DropItem.Drop for weapons. If weapon drops are off or the chance roll fails, it drops
 * numCoins coins. Otherwise it builds candidates: either the fixed pickup, when it differs from
 * the current gun's pickup, or at most one owned gun from each category list chosen by the current
 * gun's level. It then drops one at random, or a coin if no candidate remains.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropGun : DropItem
{
    public GameObject	definateWeaponPickup;
    public GameObject[] dropRifles;
    public GameObject[] dropMachineGuns;
    public GameObject[] dropShotguns;
    public GameObject[] dropBazookas;
    public GameObject[] dropPistols;
    public GameObject[] dropSMGs;
    public GameObject[] dropGrenadeLaunchers;
    public GameObject[] dropSnipers;
    public GameObject[] dropSilenced;
    public GameObject	dropCoin;
    
	public int			numCoins = 1;
	
	PlayerShooting		playerShooting;

    List<GameObject>	filteredDropObjects = new List<GameObject>(6);

    List<GameObject> scratchObjects = new List<GameObject>(3);
    List<GameObject> unfilteredObjects = new List<GameObject>(3);
	
	public override void Awake ()
	{
		playerShooting = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerShooting>();
		
		//set the drop chance on time bomb
		if(GameModeManager.GetGameMode() == GameModes.Timebomb)
		{
			// Set before base.Awake, and it overrides the Inspector chance in Timebomb mode.
			dropChance = 0.09f;
		}

		base.Awake();
	}
	
    /// <summary>
    /// The store check removes from the copy while looping over the second list, so removals never
    /// shift the loop's indices.
    /// </summary>
    void AddWeaponFromList(ref List<GameObject> finalList, GameObject[] weaponList, int currentLevel, GameObject playerCurrentGunPrefab)
    {
        //get the list that we can pick from
        //first strip out stuff that we havnt got yet
        scratchObjects.Clear();
        unfilteredObjects.Clear();
        scratchObjects.AddRange(weaponList);
        unfilteredObjects.AddRange(weaponList);
        for (int i = 0; i < unfilteredObjects.Count; ++i)
        {
            GameObject gun = unfilteredObjects[i];
            string storeItemId = gun.GetComponent<PickupGun>().storeID;

            if (!Store.GetItemOwned(storeItemId))
            {
                scratchObjects.Remove(gun);
                continue;
            }
        }

        //if the gun is the one we have that is the best level in that list, then only add it to the drop if we actually get a drop for this gun
        if (playerCurrentGunPrefab != null && scratchObjects.Contains(playerCurrentGunPrefab))
        {
            // If the player's current gun is the last owned entry in this category, the category
            // adds nothing.
            if (scratchObjects.IndexOf(playerCurrentGunPrefab) == (scratchObjects.Count - 1))
            {
                return;
            }
        }

        if (scratchObjects.Count > 0)
        {
            // The level picks the entry, clamped to the last owned one. With 3 owned guns and
            // level 5, index 2 is chosen.
            GameObject gun = scratchObjects[Mathf.Min(currentLevel, scratchObjects.Count - 1)];

            finalList.Add(gun);
        }
    }

    public override void Drop()
    {	
		// The dropChance == 0 test is needed because Random.value can return exactly 0, which
		// would otherwise pass a 0 chance.
		if(!GameModeManager.GetWeaponDrops() || Random.value > dropChance || dropChance == 0)
        {
			if(dropCoin != null)
			{
				// A failed roll drops numCoins coins, while an empty candidate list further down
				// drops a single coin.
				for(int i=0; i<numCoins; ++i)
				{
					Drop(dropCoin);
				}
			}
		
			return;
		}
	
		int level = playerShooting.CurrentGun.level;
		GameObject pickup = playerShooting.CurrentGun.pickUp;
				
		//spawn a random gun pickup
		filteredDropObjects.Clear();
		
		// A fixed pickup replaces every category choice, unless it is the same prefab as the
		// current gun's pickup.
		if(definateWeaponPickup != null && definateWeaponPickup != pickup)
		{
			filteredDropObjects.Add(definateWeaponPickup);
		}
		else
		{
			//pick one of the right level for each type
            AddWeaponFromList(ref filteredDropObjects, dropRifles, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropMachineGuns, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropShotguns, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropBazookas, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropGrenadeLaunchers, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropPistols, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropSMGs, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropSnipers, level, pickup);
            AddWeaponFromList(ref filteredDropObjects, dropSilenced, level, pickup);
		}
		
		if(filteredDropObjects.Count > 0)
		{
			int index = UnityEngine.Random.Range(0, filteredDropObjects.Count);
			index = Mathf.Clamp(index, 0, filteredDropObjects.Count - 1);
			
			Drop(filteredDropObjects[index]);
		}
		else
		{
			if(dropCoin != null)
			{
				Drop(dropCoin);
			}	
		}
    }
}
