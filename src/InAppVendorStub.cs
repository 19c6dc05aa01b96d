/*
 * An InAppVendor that makes no purchases; its other calls only log or do nothing.
 * RequestProductData ignores the requested IDs, marks every store item as not for sale with an
 * empty price, then tells the store the data arrived.
 */
using UnityEngine;

public class InAppVendorStub : InAppVendor
{
	private Store store;
	
	public InAppVendorStub(Store newStore)
	{
		store = newStore;
	}
	
	public void StartCheckInAppPurchasesAvailable()
	{
		Debug.Log("InAppVendorStub.StartCheckInAppPurchasesAvailable()");
	}

	public void StopInAppPurchaseService()
	{
		Debug.Log("InAppVendorStub.StopInAppPurchaseService()");
	}

	public void RestoreTransactions()
	{
		Debug.Log("InAppVendorStub.RestoreTransactions()");
	}
	
	public void PurchaseProduct(string productID)
	{
		Debug.Log("InAppVendorStub.PurchaseProduct()");
	}
	public void PurchaseProduct(string productID, int quantity)
	{
		Debug.Log("InAppVendorStub.PurchaseProduct()");
	}
	public void TestPurchaseProduct()
	{
		Debug.Log("InAppVendorStub.TestPurchaseProduct()");
	}
	public void TestRefundProduct()
	{
		Debug.Log("InAppVendorStub.TestPurchaseProduct()");
	}
	
	public void RequestProductData(System.Collections.Generic.List<string> productIDs) 
	{
		StoreItem[] vendorItems = Store.GetStoreItems();
		for(int i = 0; i < vendorItems.Length; i++)
		{
			vendorItems[i].SaleItemValid = false;
			vendorItems[i].PriceString = string.Empty;
		}

		// The store is notified even though no vendor was queried, which completes the request
		// from the store's side with every item marked invalid.
		store.VendorStoreItemDataReceived();
	}

	public void OnEnable()
	{
	}
	
	public void OnDisable()
	{
	}	
	
	public void ConsumeProduct(string productID)
	{
		
	}
}
