/*
 * When the object is picked up, sends UseItem to the HUD button cached under the tag named
 * childName, looking it up again if needed.
 */
using UnityEngine;

public class ConsumableItemTrigger : MonoBehaviour
{
	public string childName;


	ConsumableItemHUDButton hudButton;

	void Awake()
	{
		hudButton = CachedUniqueTagObjectMap.GetObject(childName).GetComponent<ConsumableItemHUDButton>();
	}
	
	void OnPickedUp()
	{
		if(hudButton == null)
		{
			Awake();
		}

		hudButton.SendMessage("UseItem");
	}
}
