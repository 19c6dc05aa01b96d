using System.Collections.Generic;

/// <summary>
/// A store's in app purchase service, as the Store drives it.
/// </summary>
public interface InAppVendor
{
	void StopInAppPurchaseService();
	void RestoreTransactions();
	void PurchaseProduct(string productID, int quantity);
	void RequestProductData(List<string> productIDs);
	void OnEnable();
	void OnDisable();
	void ConsumeProduct(string productID);
}
