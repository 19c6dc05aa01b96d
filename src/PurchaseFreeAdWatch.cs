/*
 * Store item that, when bought, shows a rewarded video ad with GiftReward as its callback, which
 * adds secondaryAdWatchRewardQuantity coins and saves the wallet. Awake inserts that amount into
 * the item's description, and the placement ID carries the same amount.
 */
using UnityEngine;





public class PurchaseFreeAdWatch : MonoBehaviour {
	
	public string PlacementID 
	{
		get 
		{ 
			return "storeCoins_" + CurrencyRewardedVideoAdManager.secondaryAdWatchRewardQuantity;
		}
	}
	
	void Awake()
	{
		StoreItem storeItem = GetComponent<StoreItem>();
		string freeCoinsText = CurrencyRewardedVideoAdManager.secondaryAdWatchRewardQuantity.ToString() + " free coins";
		storeItem.description = LocalisationManager.InsertValueString(storeItem.description, new string[] { freeCoinsText });
	}
	
	void OnStoreItemPurchased(StoreItem storeItem)
	{
		UnityAnalyticsManager.TrackRewardedVideoPresented(PlacementID);
		FyberManager.ShowRewardedVideoAd(PlacementID, GiftReward, null, null);
	}
	
	void GiftReward()
	{
		Wallet.AddCoins(CurrencyRewardedVideoAdManager.secondaryAdWatchRewardQuantity);
		
		Wallet.SaveWallet();
	}
	
	void OnStoreItemOnEnable(StoreMenuItem storeMenuItem)
	{
		FyberManager.onRewardedVideoAdChanged += OnRewardedVideoCacheChanged;
	}
	
	void OnStoreItemOnDisable(StoreMenuItem storeMenuItem)
	{
		FyberManager.onRewardedVideoAdChanged -= OnRewardedVideoCacheChanged;
	}
	
	void OnRewardedVideoCacheChanged()
	{
	}
}
