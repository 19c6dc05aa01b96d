/*
 * Activates the coin mint of the set level when its store item is bought or gifted, and
 * deactivates it on refund.
 */
using UnityEngine;





public class PurchaseCoinMint : MonoBehaviour
{
	public int level = 1;
	
	void OnStoreItemPurchased(StoreItem item)
	{
		GrantCoinMint();
	}

	void OnStoreItemGifted(StoreItem item)
	{
		OnStoreItemPurchased(item);
	}
	
	void OnStoreItemRefunded(int quantity)
	{
		Wallet.DeactivateCoinMint(level);
	}

	void GrantCoinMint()
	{
		Wallet.ActivateCoinMint(level);
	}
}
