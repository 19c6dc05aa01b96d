/*
 * Promotion reward that gifts one store item, looked up by ID in Start, which also builds the
 * reward description from the item's quantity and title and falls back to the item's icon when
 * none is set; RewardValid refuses once-off items the player already owns.
 */
using UnityEngine;





public class FreeStoreItem : PromotionReward
{
	public string storeItemID = string.Empty;
	private StoreItem freeItem = null;
	
	void Start()
	{
		freeItem = Store.GetStoreItem(storeItemID);
		
		if (freeItem == null)
		{
			Debug.LogError("FreeStoreItem.Reward() free item specified is null. Item ID may not exists. storeItemID: " + storeItemID);
			return;
		}
		
		if (freeItem.purchaseQuantity > 1)
		{
			description = freeItem.purchaseQuantity.ToString() + " X " + freeItem.displayTitle + "h";
		}
		else
		{
			description = freeItem.displayTitle + "h";
		}
		
		if (icon == null)
		{
			icon = freeItem.Icon;
		}
	}
	
	public override void Reward()
	{
		freeItem.Gift();
	}
	
	public override bool RewardValid()
	{
		if (freeItem == null)
		{
			// Looks the item up here as well, for when RewardValid runs before Start has filled
			// the field.
			freeItem = Store.GetStoreItem(storeItemID);
		}
		
		if (freeItem.purchaseType == StoreItem.PurchaseType.OnceOff && freeItem.GetOwned())
		{
			return false;
		}
		
		return true;
	}
}
