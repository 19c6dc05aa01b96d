/*
 * Coin pack store item: buying or gifting it adds coinNumber coins. With dynamicDescription set,
 * OnUpdateStoreItem adds a note to the description when this pack is the smallest that lifts the
 * player's coins to the cost of every unowned once-off item, or failing that, of every unowned
 * weapon. In every other case it restores the original description.
 */
using System;


using System.Collections.Generic;

using UnityEngine;





public class PurchaseCoins : MonoBehaviour
{
	public int coinNumber = 0;

	void OnStoreItemPurchased(StoreItem storeItem)
	{
		Wallet.AddCoins(coinNumber);
	}
	
	void OnStoreItemGifted(StoreItem item)
	{
		OnStoreItemPurchased(item);
	}
	
	StoreItem item;
	List<StoreItem> coinItems;
	string defaultDescription = string.Empty;
	List<PurchaseCoins> coinsList = new List<PurchaseCoins>();
	public bool dynamicDescription = false;
	
	void Start()
	{
		item = GetComponent<StoreItem>();
		defaultDescription = item.description;
		
		coinItems = Store.GetStoreItemsByCategory(StoreItem.Category.Coins);
		for (int i = 0; i < coinItems.Count; i++)
		{
			PurchaseCoins coinPack = coinItems[i].GetComponent<PurchaseCoins>();
			if (coinPack != null)
			{
				coinsList.Add(coinPack);
			}
		}
		// Ascending by coin amount, so the searches below reach the smallest sufficient pack
		// first.
		coinsList.Sort(delegate(PurchaseCoins first, PurchaseCoins second) { return first.coinNumber.CompareTo(second.coinNumber); });
	}
	
	public void OnUpdateStoreItem()
	{
		if (!dynamicDescription)
		{
			return;
		}	
		
		int CoinsToGetAllWeapons = 0;
		int CoinsToGetAllItems = 0;
		
		StoreItem[] storeItems = Store.GetStoreItems();
		for(int i = 0; i < storeItems.Length;i++)
		{
			if (storeItems[i].GetOwned())
			{
				continue;
			}
			
			if (storeItems[i].category == StoreItem.Category.Weapons)
			{
				CoinsToGetAllWeapons += storeItems[i].GetCost();
			}
			
			if (storeItems[i].purchaseType == StoreItem.PurchaseType.OnceOff)
			{
				CoinsToGetAllItems += storeItems[i].GetCost();
			}
		}
		
		int currentCoins = Wallet.GetCoins();
		// Line breaks in the base text become spaces so the added note sits on a line of its own.
		string defaultDesc = defaultDescription.Replace("\n", " ");
		// Example: with 1,000 coins held and 3,000 needed, and packs of 500, 2,500 and 5,000, only
		// the 2,500 pack gets the note, being the first sorted pack to reach 3,000. When this
		// branch applies but another pack is closer, the weapons case is not tried and the default
		// text returns.
		if (currentCoins < CoinsToGetAllItems && CoinsToGetAllItems <= coinNumber + currentCoins)
		{
			bool isClosestToGetAll = false;
			for (int i = 0; i < coinsList.Count; i++)
			{
				if (CoinsToGetAllItems <= coinsList[i].coinNumber + currentCoins)
				{
					if (coinsList[i] == this)
					{
						isClosestToGetAll = true;
					}
					break;
				}
			}
			
			if (isClosestToGetAll)
			{
				item.description = defaultDesc + "\nEnough to unlock all items!";
				return;
			}
		}
		else if (currentCoins < CoinsToGetAllWeapons && CoinsToGetAllWeapons <= coinNumber + currentCoins)
		{
			bool isClosestToGetAll = false;
			for (int i = 0; i < coinsList.Count; i++)
			{
				if (CoinsToGetAllWeapons <= coinsList[i].coinNumber + currentCoins)
				{
					if (coinsList[i] == this)
					{
						isClosestToGetAll = true;
					}
					break;
				}
			}
			
			if (isClosestToGetAll)
			{
				item.description = defaultDesc + "\nEnough to unlock all weapons!";
				return;
			}
		}
		
		item.description = defaultDescription;
	}
}
