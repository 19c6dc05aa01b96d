using UnityEngine;

/// <summary>
/// Drops armour while the player's armour isn't full and armour drops are on; otherwise it hands
/// off to the power-up drop, if it has one.
/// </summary>
public class DropArmour : DropItem
{
	PlayerArmourController	armourController;

	public DropItem		powerupDrop;

	public override void Awake ()
	{
		armourController = CachedUniqueTagObjectMap.GetObject("Player").GetComponent<PlayerArmourController>();

		if(powerupDrop != null)
		{
			// Set before base.Awake so the power-up appears at the same offset.
			powerupDrop.dropOffset = dropOffset;
		}

		base.Awake();
	}

    public override void Drop()
    {	
		if(!armourController.FullArmour() && GameModeManager.GetEnableArmourDrops())
		{
			Drop(dropObjects[0]);
		}
		else if(powerupDrop != null)
		{
			powerupDrop.Drop();
		}
    }

}
