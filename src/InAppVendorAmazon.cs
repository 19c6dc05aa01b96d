using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#if UNITY_ANDROID
public class InAppVendorAmazon : InAppVendor
{
	private Store store;
	
	private bool enabled;
	
	public InAppVendorAmazon(Store newStore)
	{
		store = newStore;
	}
	
	private static bool debug = false;
	
	private string androidProductPrefix = "com.miteza.asmajormayhem.";
	
	private string RemoveAmazonPrefix(string productID)
	{
		if(androidProductPrefix == string.Empty)
		{
			return productID;
		}
		return productID.Substring(androidProductPrefix.Length);
	}
	
	public void StartCheckInAppPurchasesAvailable()
	{
	}
	
	public void StopInAppPurchaseService()
	{
	}
	
	public void RestoreTransactions()
	{
	}
	
	public void PurchaseProduct(string productID)
	{
		PurchaseProduct(productID, 1);
	}
	
	public void PurchaseProduct(string productID, int quantity)
	{
		if(debug) Debug.Log("InAppVendorAmazon PurchaseProduct");
		
		if(quantity != 1)
		{
			Debug.LogWarning("Amazon In App Purchases does not support multiple quantity purchases. Purchasing 1 " + productID + " instead of " + quantity + ".");
		}
		
		AmazonIAP.initiatePurchaseRequest(androidProductPrefix + productID);
	}
	
	public void RequestProductData(System.Collections.Generic.List<string> skus) 
	{
		if(debug) Debug.Log("InAppVendorAmazon RequestProductData");
		
		for(int i = 0; i < skus.Count; i++)
		{
			skus[i] = androidProductPrefix + skus[i];
		}
		
		AmazonIAP.initiateItemDataRequest(skus.ToArray());
	}
	
	public void OnEnable()
	{
		if(!enabled)
		{
	        AmazonIAPManager.purchaseSuccessfulEvent += PurchaseSuccessful;
	        AmazonIAPManager.purchaseFailedEvent += PurchaseFailed;
			AmazonIAPManager.onSdkAvailableEvent += SDKAvailable;
	        AmazonIAPManager.itemDataRequestFinishedEvent += ItemDataRequestFinished;
	        AmazonIAPManager.itemDataRequestFailedEvent += ItemDataRequestFailed;
			AmazonIAPManager.onGetUserIdResponseEvent += GetUserIdResponse;
	        AmazonIAPManager.purchaseUpdatesRequestFailedEvent += PurchaseUpdatesRequestFailed;
	        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent += PurchaseUpdatesRequestSuccessful;
		}
		enabled = true;
	}
	
	public void SDKAvailable(bool testMode)
	{
		if(debug) Debug.Log("InAppVendorAmazon.SDKAvailable() testMode: " + testMode);
	}
	
	public void OnDisable()
	{
		if(enabled)
		{
	        AmazonIAPManager.purchaseSuccessfulEvent -= PurchaseSuccessful;
	        AmazonIAPManager.purchaseFailedEvent -= PurchaseFailed;
			AmazonIAPManager.onSdkAvailableEvent -= SDKAvailable;
	        AmazonIAPManager.itemDataRequestFinishedEvent -= ItemDataRequestFinished;
	        AmazonIAPManager.itemDataRequestFailedEvent -= ItemDataRequestFailed;
			AmazonIAPManager.onGetUserIdResponseEvent -= GetUserIdResponse;
	        AmazonIAPManager.purchaseUpdatesRequestFailedEvent -= PurchaseUpdatesRequestFailed;
	        AmazonIAPManager.purchaseUpdatesRequestSuccessfulEvent -= PurchaseUpdatesRequestSuccessful;
		}
		enabled = false;
	}
	
	public void ConsumeProduct(string productID)
	{
		
	}
	
	private void PurchaseUpdatesRequestSuccessful(List<string> revokedSkus, List<AmazonReceipt> syncedReceipts)
	{
		for(int i = 0; i < revokedSkus.Count; i++)
		{
			store.VendorPurchaseRefunded(RemoveAmazonPrefix(revokedSkus[i]), 1);
		}
		
		for(int i = 0; i < syncedReceipts.Count; i++)
		{
			store.VendorPurchaseComplete(RemoveAmazonPrefix(syncedReceipts[i].sku), 1);
		}
		
		store.VendorTransactionsRestored();
		
		if(debug) Debug.Log("InAppVendorAmazon PurchaseUpdatesRequestSuccessfulEvent");
	}
	
	private void PurchaseUpdatesRequestFailed ()
	{
		if(debug) Debug.Log("InAppVendorAmazon PurchaseUpdatesRequestFailedEvent");
	}
	
	private void GetUserIdResponse(string userID)
	{
		if(debug) Debug.Log("Amazon UserID: " + userID);
	}
	
	private void ItemDataRequestFinished(System.Collections.Generic.List<string> notAvailable, System.Collections.Generic.List<AmazonItem> vendorProductList) 
	{
		if(debug) Debug.Log("InAppVendorAmazon.ItemDataRequestFinished()");
		
		for(int i = 0; i < vendorProductList.Count; i++)
		{
			AmazonItem item = vendorProductList[i];
			
			
			Debug.Log("InAppVendorAmazon.ItemDataRequestFinished() sku: "  + item.sku);
			StoreItem storeItem = Store.GetStoreItem(RemoveAmazonPrefix(item.sku));
			if (storeItem == null)
			{
				Debug.LogError("InAppVendorIOS.ProductListReceived(): In Game Store does not contain vendor item " + item.sku);
			}
			else
			{
				storeItem.SaleItemValid = true;
				storeItem.PriceString = item.price;
				storeItem.currencySymbol =  string.Empty;
			}
		}

		for(int i = 0; i < notAvailable.Count; i++)
		{
			Debug.LogWarning("Amazon item not available for purchase: " + notAvailable[i]);
		}
		
		store.VendorStoreItemDataReceived();
	}
	
	private void ItemDataRequestFailed () 
	{
		if(debug) Debug.Log("ItemDataRequestFailedEvent:");
	}
	
	private void PurchaseFailed(string error)
	{
		if(debug) Debug.Log("PurchaseFailed(): " + error);
	}
	
	private void PurchaseSuccessful(AmazonReceipt receipt)
	{
		if(debug) Debug.Log("InAppVendorAmazon.PurchaseSuccessful() sku: " + receipt.sku);
		store.VendorPurchaseComplete(RemoveAmazonPrefix(receipt.sku), 1);
	}
}
#endif
