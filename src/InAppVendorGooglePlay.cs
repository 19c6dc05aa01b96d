using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Cloud.Analytics;

#if UNITY_ANDROID
public class InAppVendorGooglePlay : InAppVendor
{
	private Store store;
	
	private bool enabled;
	private bool queryInProgress;
	
	private bool supported = false;
	
	private string androidProductPrefix = "mm";
	
	private Dictionary<string, string> specialCaseMap = new Dictionary<string, string>();
	
	
	public InAppVendorGooglePlay(Store newStore, string publicKey)
	{
		queryInProgress = false;
		
		specialCaseMap.Add("uzi", "mmuzi2");
		specialCaseMap.Add("mmuzi2", "uzi");
		
		store = newStore;

		Prime31.GoogleIAB.init(publicKey);
	}
	
	public void StartCheckInAppPurchasesAvailable()
	{
		if(store != null)
		{
			store.RequestOnlineProductInformation();	
		}
	}
	
	public void StopInAppPurchaseService()
	{
		if(!supported)
		{
			return;
		}
		
		Prime31.GoogleIAB.unbindService();
	}
	
	public void RestoreTransactions()
	{
		if(store != null)
		{
			store.RequestOnlineProductInformation();
		}
	}
	
	public void PurchaseProduct(string productID)
	{
		PurchaseProduct(productID, 1);
	}
	
	public void PurchaseProduct(string productID, int quantity)
	{
		if(!supported)
		{
			return;
		}
		
		if(quantity != 1)
		{
			Debug.LogWarning("Android In App Billing does not support multiple quantity purchases. Purchasing 1 " + productID + " instead of " + quantity + ".");
		}
		
		Prime31.GoogleIAB.purchaseProduct(AddAndroidPrefix(productID));
	}
	
	public void RequestProductData(System.Collections.Generic.List<string> productID) 
	{
		if(!supported)
		{
			return;
		}
		
		if(queryInProgress)	
		{
			return;
		}
		
		string[] productIDSArray = productID.ToArray();
		
		for(int i = 0; i < productIDSArray.Length; i++)
		{
			productIDSArray[i] = AddAndroidPrefix(productIDSArray[i]);
		}
		Prime31.GoogleIAB.queryInventory(productIDSArray);
		
		queryInProgress = true;
	}
	
	public void OnEnable()
	{
		if(!enabled)
		{
	        Prime31.GoogleIABManager.billingSupportedEvent += BillingSupportedEvent;
		    Prime31.GoogleIABManager.billingNotSupportedEvent += BillingNotSupportedEvent;
	        Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += PurchaseCompleteAwaitingVerificationEvent;
	        Prime31.GoogleIABManager.purchaseSucceededEvent += PurchaseSucceededEvent;
	        Prime31.GoogleIABManager.purchaseFailedEvent += PurchaseFailedEvent;
	        Prime31.GoogleIABManager.queryInventorySucceededEvent += QueryInventorySucceededEvent;
			Prime31.GoogleIABManager.queryInventoryFailedEvent += QueryInventoryFailedEvent;
		}
		enabled = true;
	}
	
	public void OnDisable()
	{
		if(enabled)
		{
	        Prime31.GoogleIABManager.billingSupportedEvent -= BillingSupportedEvent;
		    Prime31.GoogleIABManager.billingNotSupportedEvent -= BillingNotSupportedEvent;
	        Prime31.GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= PurchaseCompleteAwaitingVerificationEvent;
	        Prime31.GoogleIABManager.purchaseSucceededEvent -= PurchaseSucceededEvent;
	        Prime31.GoogleIABManager.purchaseFailedEvent -= PurchaseFailedEvent;
	        Prime31.GoogleIABManager.queryInventorySucceededEvent -= QueryInventorySucceededEvent;
			Prime31.GoogleIABManager.queryInventoryFailedEvent -= QueryInventoryFailedEvent;
		}
		enabled = false;
	}
	
	public void ConsumeProduct(string productID)
	{
		Prime31.GoogleIAB.consumeProduct(AddAndroidPrefix(productID));
	}
	
	private void BillingSupportedEvent()
	{
		supported = true;
		
        Prime31.GoogleIAB.setAutoVerifySignatures(true);
	}
	
	private void BillingNotSupportedEvent( string error )
	{
		supported = false;
	}
	
	private void PurchaseCompleteAwaitingVerificationEvent( string signedData, string signature )
	{
		Debug.Log( "purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature );
	}
	
	private string RemoveAndroidPrefix(string productID)
	{
		if(specialCaseMap.ContainsKey(productID))
		{
			return specialCaseMap[productID];	
		}
		
		if(androidProductPrefix == string.Empty)
		{
			return productID;
		}
		return productID.Substring(androidProductPrefix.Length);
	}
	
	private string AddAndroidPrefix(string productID)
	{
		if(specialCaseMap.ContainsKey(productID))
		{
			return specialCaseMap[productID];	
		}
		return androidProductPrefix + productID;
	}
	
	private void PurchaseSucceededEvent(Prime31.GooglePurchase purchase)
	{
		if(purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased)
		{
			store.VendorPurchaseComplete(RemoveAndroidPrefix(purchase.productId), 1);
		}
		else if(purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Refunded)
		{
			store.VendorPurchaseRefunded(RemoveAndroidPrefix(purchase.productId), 1);
		}
		else if(purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Canceled)
		{
		}
		
		StoreItem item = Store.GetStoreItem(RemoveAndroidPrefix(purchase.productId));
		if(item != null && !queryInProgress)
		{
			UpsightHelper.TrackPurchaseMade(purchase, item);
			UnityAnalytics.Transaction(purchase.productId, (decimal)item.realWorldUserValue - 0.01m , "USD", purchase.originalJson, purchase.signature);
		}
	}
	
	private void PurchaseFailedEvent(string productId, int quantity)
	{
	}
	
	private void QueryInventorySucceededEvent(List<Prime31.GooglePurchase> purchases, List<Prime31.GoogleSkuInfo> skuInfo)
	{
		queryInProgress = false;
		
		for(int i = 0; i < skuInfo.Count; i++)
		{
			Prime31.GoogleSkuInfo product = skuInfo[i];
			StoreItem item = Store.GetStoreItem(RemoveAndroidPrefix(product.productId));
			if (item == null)
			{
				Debug.LogError("InAppVendorIOS.ProductListReceived(): In Game Store does not contain vendor item " + product.productId);
			}
			else
			{
				item.realWorldLocalPrice                 = product.priceAmountMicros * (double)0.000001f;
				item.currency                            = product.priceCurrencyCode;
				item.SaleItemValid                       = true;
				item.PriceString                         = product.price;
				item.description				   			 = product.description;
			}
		}
		
		for(int i = 0; i < purchases.Count; i++)
		{
			Prime31.GooglePurchase purchase = purchases[i];
			
			StoreItem item = Store.GetStoreItem(RemoveAndroidPrefix(purchase.productId));
			
			if(purchase.purchaseState == Prime31.GooglePurchase.GooglePurchaseState.Purchased)
			{
				if(item.purchaseType == StoreItem.PurchaseType.Consumable || (item.purchaseType == StoreItem.PurchaseType.OnceOff && !item.GetOwned()))
				{
					item.Gift();	
				}
		
				if(item.purchaseType == StoreItem.PurchaseType.Consumable)
				{
					Prime31.GoogleIAB.consumeProduct(purchase.productId);		
				}
			}
		}
 
		store.VendorStoreItemDataReceived();
		store.VendorTransactionsRestored();
	}
	
	private void QueryInventoryFailedEvent(string error)
	{
		queryInProgress = false;
		store.VendorTransactionsRestoreFailed(error);
	}
}
#endif
