using UnityEngine;

/// <summary>
/// The player's gun: the one held now, and showing it again after it was put away (e.g. for a grenade).
/// </summary>
public class PlayerShooting : MonoBehaviour
{
	public PlayerGun currentGun;
	
	public PlayerGun CurrentGun
	{
		get { return currentGun; }
	}
	
	public void ShowGun()
	{
		currentGun.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// Called by the HUD's grenade button: puts the gun away and hands control to PlayersGrenade,
	/// which hands it back with SwapBackToGun after the throw.
	/// </summary>
	public void SwapToGrenade()
	{
		enabled = false;
		currentGun.gameObject.SetActive(false);
		
		PlayersGrenade grenade = GetComponent<PlayersGrenade>();
		grenade.enabled = true;
		grenade.SpawnGrenade();
	}
}
