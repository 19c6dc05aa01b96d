using UnityEngine;

/// <summary>
/// The player's armour, which drops top up while it isn't full.
/// </summary>
public class PlayerArmourController : MonoBehaviour
{
	public int armour = 0;
	public int maxArmour = 3;
	
	public bool FullArmour()
	{
		return armour >= maxArmour;
	}
}
