using UnityEngine;

/// <summary>
/// A gun the player holds: its level among the guns of its type, and the pickup that gives it.
/// </summary>
public class PlayerGun : MonoBehaviour
{
	/// <summary>
	/// The kinds of gun, as the drop lists group them.
	/// </summary>
	public enum WeaponType
	{
		Rifle,
		MachineGun,
		Shotgun,
		Bazooka,
		Pistol,
		SMG,
		GrenadeLauncher,
		Sniper,
		Silenced,
	}
	
	public int level;
	public GameObject pickUp;
}
