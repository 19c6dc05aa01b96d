using UnityEngine;

/// <summary>
/// Something a ballistic round can be aimed at.
/// </summary>
public class Shootable : MonoBehaviour
{
	/// <summary>
	/// Whether a round fired at it follows it to where it is when the round lands.
	/// </summary>
	public bool predictPositionOnShoot = false;
}
