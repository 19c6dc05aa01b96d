using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Manages:
/// 1. Player store items
/// 2. Save and load of those items
/// </summary>
public class Store : MonoBehaviour {

	/// <summary>
	/// Single live store per scene; Awake keeps the first instance and destroys any later copy, so
	/// static accessors always read this one.
	/// </summary>
	static Store storeManagerInstance = null;
	
	const string ID_STORE_ITEM_ID = "ID_STORE_ITEM_ID";
	const string ID_WALLET = "ID_WALLET";
	const string ID_STORE_END = "ID_STORE_END";
	/// <summary>
	/// These tags mark each block in the save stream and are matched by string in LoadMerge, so
	/// renaming one makes older saves skip that block.
	/// </summary>
	const string ID_REAL_WORLD_PURCHASE_MADE = "ID_REAL_WORLD_PURCHASE_MADE";
	
	StoreItem[] storeItems;
	Dictionary<string, StoreItem> storeItemMap;
	InAppVendor inAppVendor; // Interface for all real money transactions

	string saveFileName = "store.save"; // Name of the file we will save store items into.
	public bool unlockAll = false;

	static public System.Action onStoreDataLoaded;				  // Called when the store data is loaded.
	static public System.Action onVendorStoreItemDataReceived;	  // Called when a vendor item data download has been completed.

	UIMenuManager uiMenuManager;
	public string purchaseFailedMessageMenuName = "InAppPurchaseFailedMessage";
	public string iTunesConnectionMessageMenuName = "iTunesConnectionMessage";

	// Used for displaying whether we allow real world data on ads and minor IAP.
	static bool realWorldPurchaseMade = false;
    public static System.Action onVendorPurchaseComplete;						  // Notifies a subscriber that the vendor has made a purchase.

	bool debugSave = false;
	/// <summary>
	/// Checksum of the data last loaded or saved; LoadMerge skips a file whose checksum equals it,
	/// so the same data is never applied twice.
	/// </summary>
	ulong loadedCRC = 0;

    // Check to see if real world purchases are turned on. This is important for advertising settings.
    public static bool RealWorldPurchaseMade
    {
        get { return realWorldPurchaseMade; }
    }

	public static float RealWorldUserValue
	{
		get { return GetUserValue(); }
	}

	/// <summary>
	/// Sums 3 for any real-money purchase plus each item's own value, e.g. a flagged player with
	/// items worth 1 and 2 scores 6. Throws if no store instance exists, because GetStoreItems then
	/// returns null.
	/// </summary>
	public static float GetUserValue()
	{		
		float value = 0;
			
		if (realWorldPurchaseMade)
		{
			value += 3;
		}
		
		StoreItem[] items = GetStoreItems();
		for (int i=0; i<items.Length; i++)
		{
			value += items[i].GetRealWorldUserValue();
		}

		return value;
	}

	/// <summary>
	/// Determines whether a store instance exists.
	/// </summary>
	/// <returns>true if the store instance exists; otherwise, false.</returns>
	public static bool InstanceExists() {
		return storeManagerInstance != null;
	}
	
	/// <summary>
	/// Counts the owned store items of one category.
	/// </summary>
	/// <returns>The total number owned of one category of store item.</returns>
	public static int GetTotalOwned(StoreItem.Category category) {
		
		if (storeManagerInstance == null) {
			return 0;
		}
		
		int owned = 0;
		for (int i=0; i<storeManagerInstance.storeItems.Length; i++) {
			
			if (storeManagerInstance.storeItems[i].category == category) {
				
				if (storeManagerInstance.storeItems[i].GetOwned())
					owned++;
			}
		}
		
		return owned;
	}	

	/// <summary>
	/// Determines whether the player has unlocked an item and is ready to utilize it in the next game session.
	/// </summary>
	/// <returns>true if that item has been unlocked; otherwise, false.</returns>
	/// <param name="itemId">The ID for the item to check, as defined in the project store.</param>
	public static bool GetItemOwned(string itemId) {
		
		if (storeManagerInstance == null) {
			return false;
		}
		
		// Unlock-all only applies in the Test debug config, so leaving the flag set in other
		// builds has no effect.
		if (storeManagerInstance.unlockAll && DebugConfigs.debugConfig == DebugConfig.Test) { 

			return true;
		}
		
		
		return (GetItemQuantity(itemId) > 0);
	}
	
	/// <summary>
	/// Determines the player currently has a valid quantity of this item.
	/// </summary>
	/// <returns>The item quantity.</returns>
	/// <param name="itemId">The item to check.</param>
	public static int GetItemQuantity(string itemId) {
		if (storeManagerInstance == null) {
			return 0;
		}
		
		// Unknown IDs log an error and report zero owned rather than throwing.
		if (!storeManagerInstance.storeItemMap.ContainsKey(itemId)) {
			Debug.LogError("Store.GetItemQuantity(): Item is not in the store, possible wrong ID defined. ID: " + itemId);
			return 0;
		}
		
		return storeManagerInstance.storeItemMap[itemId].GetQuantity();
	}
	
	/// <summary>
	/// Returns info about the given store item.
	/// </summary>
	/// <returns>The store item.</returns>
	/// <param name="itemId">The item to get info for.</param>
	public static StoreItem GetStoreItem(string itemId) {

		if (storeManagerInstance == null) {
			return null;
		}		
		
		if (!storeManagerInstance.storeItemMap.ContainsKey(itemId)) {
			
			return null;
		}
		
		return storeManagerInstance.storeItemMap[itemId];
	}
	
	void Awake() {

		// The comparison with this lets a repeated Awake on the same object rebuild its data
		// instead of destroying itself.
		if (storeManagerInstance == null || storeManagerInstance == this) {
			
			storeManagerInstance = this;
			
			storeItems = GetComponentsInChildren<StoreItem>();
			
			List<StoreItem> listStoreItems = new List<StoreItem>();
			listStoreItems.AddRange(storeItems);
			storeItems = listStoreItems.ToArray();
			
			// Build up the store item dictionary and initialize the individual store items.
			storeItemMap = new Dictionary<string, StoreItem>();
			// The vendor must exist before the loop below, because each item is initialised with
			// it.
			InitialiseVendor();

			for (int i = 0; i < storeItems.Length; i++) {
			
				// On a duplicate ID only the first item is mapped and initialised; the later one
				// stays in storeItems but is never initialised.
				if (storeItemMap.ContainsKey(storeItems[i].storeItemID)) {
				
					Debug.LogError("Store: Two items have the same storeItemID " + storeItems[i].storeItemID);
				}
				else {
				
					storeItemMap.Add(storeItems[i].storeItemID, storeItems[i]);
					storeItems[i].Initialise(inAppVendor);					
				}
			}
		}
		else {
			enabled = false;
			Destroy(this);
		}
	}
	
	// Use this for initialization
	void Start () {
		
		if (storeManagerInstance == this) {
			
			uiMenuManager = UIMenuManager.GetInstance();

			// In the reset-save config the save is deleted before the load handlers are
			// registered, and Load and LoadMerge also return early in that config.
			if (DebugConfigs.debugConfig == DebugConfig.TestResetSave) {
				SaveGameManager.Trigger(DeleteSaveData, false);
			}
			
			SaveGameManager.RegistrationHelper(ref SaveGameManager.onAwakeEvent, Load);
			// Cloud-sync events for this file go to the merging loader, while the awake event
			// replaces the state.
			SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncDocumentEvent, saveFileName, LoadMerge);
			SaveGameManager.RegistrationHelper(ref SaveGameManager.onStoreItemPurchasedEvent, Save);
			SaveGameManager.RegistrationHelper(ref SaveGameManager.onAchievementCompletedEvent, Save);
			SaveGameManager.RegistrationHelper(ref SaveGameManager.onSaveStoreEvent, Save);
			SaveGameManager.RegistrationHelper(ref SaveGameManager.onLevelEndedEvent, Save);

            RequestOnlineProductInformation();
        }
	}
	
	public static void RequestOnlineProductInformationIfNeeded()
	{
		if (storeManagerInstance == null) {
			return;
		}

		// Are we missing any store information and want to try and download it? Let's download all of it once instead of individually!
		for (int i=0; i<storeManagerInstance.storeItems.Length; i++) {
			// One missing price is enough to re-request every real-money product in a single call.
			if (storeManagerInstance.storeItems[i].currencyType == StoreItem.CurrencyType.RealWorld && !storeManagerInstance.storeItems[i].SaleItemValid)
			{
				storeManagerInstance.RequestOnlineProductInformation();
				break;
			}
		}	
	}

    public void RequestOnlineProductInformation()
    {
		List<string> productIDList = new List<string>(6);

		// Build the list of all the real world vended items.
		for (int i=0; i<storeItems.Length; i++) {
			if (storeItems[i].currencyType == StoreItem.CurrencyType.RealWorld) {
				
				productIDList.Add(storeItems[i].storeItemID);
			}
		}

		// Ask the connected store vendor for product information.
		if (productIDList.Count > 0) {
			inAppVendor.RequestProductData(productIDList);
		}
    }

    void InitialiseVendor()
    {
		if (Platforms.platform == Platform.GooglePlay)
		{
			inAppVendor = new InAppVendorGooglePlay(this, GooglePlayConstants.GooglePlayPublicKey);
		}

		if (Platforms.platform == Platform.Amazon)
		{
			inAppVendor = new InAppVendorAmazon(this);
		}

		if (inAppVendor == null)
		{
			inAppVendor = new InAppVendorStub(this);
		}

		inAppVendor.OnEnable();
    }
	
	void OnDestroy() {
		
		// The store isn't up anymore, so if the vendor is around, stop it.
		if (inAppVendor != null) {
			inAppVendor.OnDisable();
		}
		
		SaveGameManager.onAwakeEvent -= Load;
		// Unsubscribing here stops the save manager from calling into a destroyed store; the
		// instance that Awake rejects also runs this.
		SaveGameManager.onCloudSyncDocumentEvent[saveFileName] -= LoadMerge;
		SaveGameManager.onStoreItemPurchasedEvent -= Save;
		SaveGameManager.onAchievementCompletedEvent -= Save;
		SaveGameManager.onSaveStoreEvent -= Save;
		SaveGameManager.onLevelEndedEvent -= Save;
	}
	
	/// <summary>
	/// Gets all store items.
	/// </summary>
	/// <returns>The store items.</returns>
	public static StoreItem[] GetStoreItems() {
		
		if (storeManagerInstance == null) {
			
			return null;
		}
		
		return storeManagerInstance.storeItems;			
	}
	
	/// <summary>
	/// Gets all items in a particular category.
	/// </summary>
	/// <returns>The store items by category.</returns>
	/// <param name="category">Category.</param>
	public static List<StoreItem> GetStoreItemsByCategory(StoreItem.Category category) {

		if (storeManagerInstance == null) {
			return null;
		}
		
		StoreItem[] allItems = storeManagerInstance.storeItems;
		List<StoreItem> storeItems = new List<StoreItem>();
		
		for (int i=0; i<allItems.Length; i++) {
			
			if (allItems[i].category == category) {
				storeItems.Add(allItems[i]);
			}
		}
		
		return storeItems;
	}
	
	/// <summary>
	/// Purchase the item identified by ID.
	/// </summary>
	/// <param name="itemID">Item ID.
	/// <see cref="StoreItem">StoreItem</see></param>
	public static void Purchase(string itemID) {
		
		if (storeManagerInstance == null) {
			
			return;
		}
		
		storeManagerInstance.PurchaseInternal(itemID);
	}
	
	/// <summary>
	/// Purchases an item.
	/// </summary>
	/// <param name="purchaseID">Item ID.</param>
	void PurchaseInternal(string purchaseID) {
		
		if (!storeItemMap.ContainsKey(purchaseID)) {

			Debug.LogError("Store: purchaseItemID does not exist in the store. " + purchaseID);
			return;
		}

		// The purchase ends when the vendor calls VendorPurchaseComplete or VendorPurchaseFailed,
		// not when this call returns.
		storeItemMap[purchaseID].StartPurchase("notSet");		
	}
	
	/// <summary>
	/// Deletes the save data.
	/// </summary>
	public void DeleteSaveData(string playerID, string deviceID, bool playerIDAuthenticed) {

		if (debugSave)
			Debug.LogError("Store.DeleteSaveData(): deleting key STORE and crc key STORE_CRC");
		
		PlayerPrefs.DeleteKey("STORE");
		PlayerPrefs.DeleteKey("STORE_CRC");
		CloudFile.delete(saveFileName);
	}
	
	/// <summary>
	/// Saves the storeItem data.
	/// </summary>
	public void Save(string playerID, string deviceID, bool playerIDAuthenticed) {

		// Layout: wallet tag and data, then a tag, ID and data for each item, then the purchase
		// flag, then the end tag. The order of the blocks must stay readable by the tag switch in
		// LoadMerge.
		MemoryStream stream = new MemoryStream();
        BinaryWriter writer = new BinaryWriter(stream);

		// Wallet
		writer.Write(ID_WALLET);
		Wallet.Write(ref writer);
		
		// storeItems
		for (int i=0; i<storeItems.Length; i++) {
			
			writer.Write(ID_STORE_ITEM_ID);
			writer.Write(storeItems[i].storeItemID);
			storeItems[i].Write(ref writer);
		}
		
		// Real World Non Store Items
		writer.Write(ID_REAL_WORLD_PURCHASE_MADE);
		writer.Write(realWorldPurchaseMade);
		
		writer.Write(ID_STORE_END);
		
		// Prepare to save.
		byte[] dataToWrite = stream.ToArray();		
		// Passing loadedCRC by reference lets the checksum of this save be stored, so reloading
		// the same file is skipped.
		byte[] fileData = CRCCheckManager.CRCData(dataToWrite, ref loadedCRC);
		
		if (debugSave)
			Debug.Log("Store.Save(): saving store data to " + saveFileName);
		try {
			
			// Save the store data.
			CloudFile.writeAllBytes(saveFileName, fileData);
		}
		catch (System.Exception e) {
			Debug.LogError(GetType().ToString() + ".Save(): Error saving store. " + e.Message);
		}
	}
	
	/// <summary>
	/// Loads store item data into this store, replacing the current data.
	/// </summary>
	public void Load(string playerID, string deviceID, bool playerIDAuthenticed) {

		if (DebugConfigs.debugConfig == DebugConfig.TestResetSave) {
			return;
		}

		LoadMerge(playerID, deviceID, playerIDAuthenticed, false);
    }
	
	public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed) {

		if (DebugConfigs.debugConfig == DebugConfig.TestResetSave) {
			return;
		}

		LoadMerge(playerID, deviceID, playerIDAuthenticed, true);
	}

	public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticed, bool mergeLoad) {
		
		if (debugSave)
			Debug.Log("StoreItem.Load(): Attempting Store load.");

		bool bFileReadyToRead = SaveGameManager.FileReadyToRead(saveFileName, debugSave);

		// Read store data from a serialized file.
		if (bFileReadyToRead && CloudFile.exists(saveFileName)) {
			
			try {
				if (debugSave)
					Debug.Log("StoreItem.Load(): Loading data...");
				
				// Read all the data from the file.
				byte[] readData = CloudFile.readAllBytes(saveFileName, mergeLoad);
				
				// Does the file read work to our advantage just in case?
				if (readData == null) {
					if (debugSave)
						Debug.Log(GetType().ToString() + "StoreItem.Load(): No storeItem data to load. " + saveFileName);

					return;
				}
				
				MemoryStream stream = new MemoryStream(readData);
				BinaryReader reader = new BinaryReader(stream);
				
				// Make sure the data is still valid.
				ulong newCRC = 0;
				bool bCRCValid = CRCCheckManager.CheckCRCValid(ref reader, readData, ref newCRC);
				
				// Check to see if the item data in the store is new. If so, we'll load the new data.
				bool bAllowLoad = (bCRCValid) && (loadedCRC != newCRC);

				if (bAllowLoad) {
					loadedCRC = newCRC;
					
					bool bReadingStarted = true;
					while (bReadingStarted) {
					
						// Get the item type identifier.
						string readString = reader.ReadString();
						
						switch (readString) {
						
							case ID_STORE_ITEM_ID:
							
								string storeItemID = reader.ReadString();
								
								if (storeItemMap.ContainsKey(storeItemID)) {
									// Data for an ID that is not in the map is still read with a
									// null target, which keeps the stream lined up with the next
									// tag.
									StoreItem.Read(storeItemMap[storeItemID], ref reader, mergeLoad);
								}
								else {
									StoreItem.Read(null, ref reader, mergeLoad);
								}
								break;
							
							case ID_WALLET:
								
								Wallet.Read(ref reader, mergeLoad);
								break;

							case ID_REAL_WORLD_PURCHASE_MADE:
								
								bool _realWorldPurchaseMade = reader.ReadBoolean();
								if (mergeLoad) {
									// A merge only adds the purchase flag, so a synced copy can
									// never clear it.
									realWorldPurchaseMade = _realWorldPurchaseMade || realWorldPurchaseMade;
								}
								else {
									realWorldPurchaseMade = _realWorldPurchaseMade;
								}
								break;

							case ID_STORE_END:
							// An empty tag also ends the loop. Any other unknown tag is skipped
							// with no payload read, so it only works when nothing follows it.
							case "":
								
								bReadingStarted = false;
								break;
							default:
								break;
						}
					}
					
					if (debugSave) {
						Debug.Log("StoreItem.Load(): Data Read Successfully!");	
					}
				}
				else if (loadedCRC == newCRC && debugSave) {
					Debug.Log("StoreItem.Load(): Hack crc check match. Data already loaded.");	
				}
				else if (debugSave) {
					Debug.Log("StoreItem.Load(): CRC invalid for store data.");
				}
			}
			catch (System.IO.IOException e) {
				// Only IO errors are caught; other exceptions leave this method and skip the
				// loaded notification.
				Debug.Log("StoreItem.Load(): Something went wrong reading store data! " + e.Message);
			}
            
            // Notify subscribers.
			if (onStoreDataLoaded != null) {				
				// Subscribers are notified whenever the file exists and can be read, even when the
				// checksum stopped the load.
				onStoreDataLoaded();	
			}
		}
		else if (debugSave) {

			Debug.Log("StoreItem.Load(): No store data to load.");
		}
    }

    void OnApplicationQuit()
    {
        // Let the vendor know that the app is closing.
        if (inAppVendor != null) {
            inAppVendor.StopInAppPurchaseService();
        }
    }

    public void VendorStoreItemDataReceived() {

		if (onVendorStoreItemDataReceived != null) {
            onVendorStoreItemDataReceived();
        }
    }

    #region InAppManager

    public void VendorPurchaseComplete(string storeItemID, int quantity) {
        
        if (storeItemMap.ContainsKey(storeItemID)) {

            StoreItem storeItem = storeItemMap[storeItemID];

            // Add the amount purchased.        
            storeItem.PurchaseSuccessful(quantity);

			// During a restore, price validity is not checked and the purchase count is raised to
			// at least 1 rather than increased, so restoring again does not inflate it.
			if (restoringTransactions) {
				realWorldPurchaseMade = true;
				storeItem.realWorldPurchaseCount = Mathf.Max(storeItem.realWorldPurchaseCount, 1);
			}
			else {

				// Is this a valid sale or did they purchase it outside the range?
				if (storeItem.SaleItemValid) {

					// Record that the player made a notable purchase.
					realWorldPurchaseMade = true;
					storeItem.realWorldPurchaseCount++;
				}
			}
			
			if (onVendorPurchaseComplete != null) {
                onVendorPurchaseComplete();
            }
        }

		// Listeners refresh even when the ID is unknown to this store.
		if (onVendorStoreItemDataReceived != null) {
			onVendorStoreItemDataReceived();
		}
    }

    public void VendorPurchaseRefunded(string storeItemID, int quantity) {
        if (storeItemMap.ContainsKey(storeItemID)) {
            storeItemMap[storeItemID].PurchaseRefunded(quantity);
        }

		if (onVendorStoreItemDataReceived != null) {
			onVendorStoreItemDataReceived();
		}
    }

    public void VendorPurchaseCanceled() {
	}
	
    public void VendorPurchaseFailed(string error) {

		// iTunes is an awkward place to login so we'll let the user know they need to login there instead of just saying have an error.
		if (error == "Cannot connect to iTunes Store") {
			
			uiMenuManager.TransitionToMenu(iTunesConnectionMessageMenuName, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);			
		}
		else {
			uiMenuManager.TransitionToMenu(purchaseFailedMessageMenuName, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
		}
	}
	
	GenericPopup loadingPopup;
	public void VendorPurchaseStarted() {
		
		loadingPopup = GenericPopup.GetInstance("LoadingPopup", UIMenuManager.StackOptions.Pop);
		loadingPopup.Show(string.Empty, string.Empty, null, string.Empty, null, false, true);
	}
	
	public void VendorPurchaseOver() {
		
		if (loadingPopup != null) {
			loadingPopup.Dismiss();
			loadingPopup = null;
		}
	}
	
	static bool restoringTransactions = false;
	
	/// <summary>
	/// Requests the vendor restore previously completed transactions.
	/// </summary>
	public static void RestoreCompletedTransactions() {
		
		if (storeManagerInstance == null) {
			return;
		}
		
		if (storeManagerInstance.inAppVendor == null) {
			return;
		}
		
		// The flag stays set until the vendor reports the restore as finished or failed, and any
		// purchase completed before then counts as restored.
		restoringTransactions = true;		
		storeManagerInstance.inAppVendor.RestoreTransactions();
	}
	
	public void VendorTransactionsRestored() {
		
		restoringTransactions = false;
		audio.volume = 1;
	}
	
	public void VendorTransactionsRestoreFailed(string error) {
		
		restoringTransactions = false;
		audio.volume = 1;
		Debug.LogError("Store.VendorTransactionsRestoreFailed() error: " + error);
	}
	#endregion
}
