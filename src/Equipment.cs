using UnityEngine;

/// <summary>
/// Makes the store item on the same object something the player equips. Equipping one item dequips
/// the equipped item of the same store category, the one it replaces.
/// </summary>
public class Equipment : MonoBehaviour
{
	public bool equipped = false;

	public bool IsEquipped()
	{
		return equipped;
	}

	/// <summary>
	/// Equips the item; with sendMessages the store item's object receives OnEquip.
	/// </summary>
	public void Equip(bool sendMessages)
	{
		StoreItem storeItem = GetComponent<StoreItem>();
		StoreItem[] items = Store.GetStoreItems();
		for (int i = 0; storeItem != null && items != null && i < items.Length; i++)
		{
			if (items[i] != storeItem && items[i].category == storeItem.category && items[i].equipment != null && items[i].equipment.IsEquipped())
			{
				items[i].equipment.Dequip(sendMessages);
			}
		}

		equipped = true;

		if (sendMessages)
		{
			SendMessage("OnEquip", this, SendMessageOptions.DontRequireReceiver);
		}
	}

	/// <summary>
	/// Dequips the item; with sendMessages the store item's object receives OnDequip.
	/// </summary>
	public void Dequip(bool sendMessages)
	{
		equipped = false;

		if (sendMessages)
		{
			SendMessage("OnDequip", SendMessageOptions.DontRequireReceiver);
		}
	}
	
	/// <summary>
	/// The owned item's store row was tapped.
	/// </summary>
	void OnStoreItemSelected(StoreItem storeItem)
	{
		Equip(true);
	}
}
