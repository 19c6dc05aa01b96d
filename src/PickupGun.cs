using UnityEngine;

/// <summary>
/// A gun the player can pick up, by the ID of the store item that owns it.
/// </summary>
public class PickupGun : MonoBehaviour
{
	public string storeID;
}
