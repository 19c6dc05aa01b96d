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
}
