/*
 * Models one purchasable store entry: its coin or real-money price, how a purchase is started and
 * settled, how many units the player holds, mission-based trials, and how that state is saved and
 * restored. The held count is the units granted minus the units consumed, and an item with
 * sharedQuantity set passes every quantity read and change on to that other item. StartPurchase
 * either spends coins or hands the product to the InAppVendor given to Initialise. Coin and
 * test-mode purchases flow straight into PurchaseSuccessful, which changes quantity, sends
 * messages to listeners and triggers a save. Write emits tagged fields ending with an end tag, and
 * Read loops over tags until it meets that tag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;

[ExecuteInEditMode()]
public class StoreItem : MonoBehaviour
{
	/// <summary>
	/// priceString starts as this value; GetStoreCostText treats it as "no price received" and
	/// returns an empty string.
	/// </summary>
	private const string OFFLINE_STRING = "Sorry, offline.";
	/// <summary>
	/// Read matches these exact strings, so altering one stops data written with the old value from
	/// being recognised as that field.
	/// </summary>
	private const string ID_QUANTITY = "ID_QUANTITY";
	private const string ID_QUANTITY_USED = "ID_QUANTITY_USED";
	private const string ID_EQUIPPED = "ID_EQUIPPED";
	private const string ID_STORE_ITEM_END = "ID_STORE_ITEM_END";
	private const string ID_REAL_WORL_PURCHASE_COUNT = "ID_REAL_WORL_PURCHASE_COUNT";

	/// <summary>
	/// Awake forces this true in the editor, in debug builds and under the Test config, which makes
	/// real-world purchases succeed locally without the vendor.
	/// </summary>
	private bool testOffline = false;
	
	public bool testStoreItem;

	public enum Category
	{
		All,
		Coins,
		Weapons,
		Supplies,
		Clothes,
		Hidden
	}
	
	public enum CurrencyType
	{
		InGame,
		RealWorld
	}
	
	public enum PurchaseType
	{
		OnceOff,
		Consumable,
		Owned
	}

	public string storeItemID = string.Empty;
	public CurrencyType currencyType;
	public PurchaseType purchaseType;
	public float realWorldUserValue;
	public int realWorldPurchaseCount;
	public int purchaseQuantity = 1;
	public int cost;
	public int costPaidVersion;
	/// <summary>
	/// Chosen once in Awake from cost or costPaidVersion; GetCost, GetCostText and the coin spend
	/// in StartPurchase all read this value, not the public fields.
	/// </summary>
	private int usedCost;
	public bool showConsumableQuantity;
	/// <summary>
	/// When set, every quantity read and change is forwarded to this item, recursively if it also
	/// shares, so several entries can draw on one stock.
	/// </summary>
	public StoreItem sharedQuantity;
	public bool showUnlockedNotificationOnGift;
	public string displayTitle;
	public string description;
	public bool disableConfirmation;
	public bool coinBoosterNotifcationItem;
	public bool canBeTrialed = false;
	public int trialMissionCount = 1;
	public string trialDescription;
	public string trialStartedDescription;
	public string trialEndedDescription;
	public double realWorldLocalPrice = 0.0;
	/// <summary>
	/// Awake sets it true for in-game items; real-world items depend on the SaleItemValid setter
	/// being called from elsewhere.
	/// </summary>
	private bool saleItemValid = false;
	private string priceString = OFFLINE_STRING;
	public string currencySymbol = string.Empty;
	public string currency = string.Empty;
	private Texture icon;
	public Material iconMaterial;
	public string iconAsset = string.Empty;
	public Category category = Category.Coins;
	public Equipment equipment;
	public AudioClip purchaseSound;
	public AudioClip selectedSound;
	private AudioSource audioSource;
	public StoreItem[] prerequisites;
	public int requiredPrerequisiteCount;
	private UIMenuManager uiManager;

	private InAppVendor inAppVendor;

	/// <summary>
	/// Held count is quantity minus quantityUsed, clamped at zero: 5 granted and 2 used gives 3.
	/// </summary>
	private int quantity = 0;
	private int quantityUsed = 0;
	public Action<int> onQuantityChanged;

	public bool alternativeCoinPurchaseAvailable;

	/// <summary>
	/// Counts down once per mission end; the item is on trial only while this is above zero.
	/// </summary>
	private float trialMissionCounter;
	public Action onTrialStarted;
	public Action onTrialEnded;
	
	private string notEnoughCoinsMenu = "NotEnoughCoinsPopup";
	private string storeCoinsMenu = "StoreCoins";

	private string analyticsEventDetailString = "Store Item";
	/// <summary>
	/// Unit value times real purchases made, for example 0.99 * 3 = 2.97.
	/// </summary>
	public float GetRealWorldUserValue()
	{
		return realWorldUserValue * realWorldPurchaseCount;
	}

	public string PriceString
	{
		set
		{
			priceString = value;
		}
	}
	
	public bool SaleItemValid
	{
		get
		{
			return saleItemValid;
		}
		set
		{
			saleItemValid = value;
		}
	}

	public void LoadIcon()
	{
		// The as-cast leaves icon null when the resource is missing or not a Texture.
		icon = Resources.Load("StoreIcons/" + iconAsset) as Texture;
	}
	
	/// <summary>
	/// Loads lazily; if loading fails, each later access tries again.
	/// </summary>
	public Texture Icon
	{
		get
		{
			if(icon == null)
			{
				LoadIcon();
			}
			
			return icon;
		}
	}

	/// <summary>
	/// Uses the same satisfied-prerequisite rule as ArePrerequisitesMet and returns the shortfall,
	/// floored at zero: 3 required with 1 satisfied gives 2.
	/// </summary>
	public int GetPrerequisitesLeft()
	{
		int oughtToHave = 0;

		for(int i = 0; i < prerequisites.Length; ++i)
		{
			if(prerequisites[i].GetQuantity() > 0 ||
			  prerequisites[i].purchaseType == PurchaseType.Owned)
			{
				++oughtToHave;
			}
		}
		
		return Mathf.Max(0, requiredPrerequisiteCount - oughtToHave);
	}
	
	/// <summary>
	/// A null or empty list counts as met. A prerequisite is satisfied when held or of Owned type,
	/// even at zero quantity; for example, 2 required with 2 satisfied returns true.
	/// </summary>
	public bool ArePrerequisitesMet()
	{
		if(prerequisites == null)
		{
			return true;
		}
		
		if(prerequisites.Length == 0)
		{
			return true;
		}
	
		int oughtToHave = 0;
		
		for(int i = 0; i < prerequisites.Length; ++i)
		{
			if(prerequisites[i].GetQuantity() > 0 ||
			   prerequisites[i].purchaseType == PurchaseType.Owned)
			{
				++oughtToHave;
			}
		}
		
		if(oughtToHave < requiredPrerequisiteCount)
		{
			return false;
		}

		return true;
	}

	public bool GetOwned()
	{
		return GetQuantity() > 0 || purchaseType == PurchaseType.Owned;
	}

	public int GetQuantity()
	{
		if(sharedQuantity != null)
		{
			return sharedQuantity.GetQuantity();
		}
		
		return GetQuantityInternal();
	}
	
	private int GetQuantityInternal()
	{
		return Mathf.Max(0, quantity - quantityUsed);
	}
	
	/// <summary>
	/// Adds quantityUsed back so the held count becomes exactly newQuantity without erasing the
	/// used count: used 2, set 3 gives quantity 5 and GetQuantity 3. Unlike ChangeQuantityBy, it
	/// does not invoke onQuantityChanged.
	/// </summary>
	public void SetQuantity(int newQuantity)
	{
		if(sharedQuantity != null)
		{
			sharedQuantity.SetQuantity(newQuantity);
		}
		else
		{
			quantity = newQuantity + quantityUsed;
		}
	}
	
	public bool IsEquipped()
	{
		if(equipment == null)
		{
			return false;
		}
		
		return equipment.IsEquipped();
	}
	
	public void OnEquip()
	{
	}
	
	public void OnDequip()
	{
	}
	
	public void SetEquipped(bool equppied)
	{
		if(equipment == null)
		{
			return;
		}
		
		// Checks the current state first, so Equip or Dequip is called only when the state
		// actually changes.
		if(equppied)
		{
			if(!IsEquipped())
			{
				equipment.Equip(true);
			}
		}
		else
		{
			if(equipment.IsEquipped())
			{
				equipment.Dequip(true);
			}
		}
	}
	
	void Awake()
	{
		testOffline = testOffline || Application.isEditor ||  Debug.isDebugBuild || DebugConfigs.debugConfig == DebugConfig.Test;
	
		if(equipment == null)
		{
			equipment = GetComponent<Equipment>();
		}
		
		if(audioSource == null)
		{
			audioSource = this.gameObject.GetComponentInParents<AudioSource>(true);
		}

		// The analytics label is the title, plus the quantity when more than one unit is sold at
		// once: a title with purchaseQuantity 5 becomes "<title> 5".
		if(purchaseQuantity > 1)
		{
			analyticsEventDetailString = this.displayTitle + " " + this.purchaseQuantity;
		}
		else
		{
			analyticsEventDetailString = this.displayTitle;
		}

		// In-game items need no store price lookup, so they are sellable from the start.
		if(currencyType == CurrencyType.InGame)
		{
			saleItemValid = true;
		}

		if(Contents.content == Content.Full)
		{
			usedCost = this.costPaidVersion;
		}
		else
		{
			usedCost = this.cost;
		}

		// Runs last so Owned items receive their purchaseQuantity after the other fields are set
		// up.
		ResetItem();
	}

	public int GetCost()
	{
		return usedCost;
	}

	void Start()
	{
		uiManager = UIMenuManager.GetInstance();
		// Paired with the removal in OnDestroy so a destroyed item stops receiving mission-end
		// callbacks.
		MissionEvents.onMissionEnd += UpdateTrialState;
	}
	
	void OnDestroy()
	{
		MissionEvents.onMissionEnd -= UpdateTrialState;
	}
	
	/// <summary>
	/// Until this is called, real-world purchases outside test mode cannot reach the vendor and
	/// fall to the no-connection branch.
	/// </summary>
	public void Initialise(InAppVendor vendor)
	{
		inAppVendor = vendor;
	}
	
	public bool AlternateCoinPurchaseAvailable()
	{
		return alternativeCoinPurchaseAvailable && ArePrerequisitesMet();
	}

	/// <summary>
	/// Returns true only when the purchase completes within this call, either through a coin spend
	/// or test mode. A vendor purchase returns false, and this method grants nothing for it.
	/// </summary>
	public bool StartPurchase(string context = "notSet")
	{
		bool successNow = false;
		
		// An alternative coin purchase lets a real-world item be bought with coins once its
		// prerequisites are met.
		if(AlternateCoinPurchaseAvailable() || currencyType == CurrencyType.InGame)
		{
			successNow = Wallet.SpendCoins(usedCost);
			
			if(!successNow)
			{
				// On a failed spend, gathers the Coins and Hidden packs and sorts them by local
				// price ascending, so the first pack that covers the shortfall is the cheapest
				// one.
				List<StoreItem> coins = Store.GetStoreItemsByCategory(StoreItem.Category.Coins);
				coins.AddRange(Store.GetStoreItemsByCategory(StoreItem.Category.Hidden));
				coins.Sort(
					delegate(StoreItem item1, StoreItem item2)
					{
						return item1.realWorldLocalPrice.CompareTo(item2.realWorldLocalPrice);
					}
				);
			
				bool popupShown = false;
				// Shortfall example: cost 1500 with 400 coins in the wallet gives 1100.
				int remainderNeeded = usedCost - Wallet.GetCoins();
				for(int i = 0; i < coins.Count; ++i)
				{
					StoreItem currentItem = coins[i];
					
					if(!currentItem.SaleItemValid)
					{
						continue;
					}
						
					// Packs that are already held and not consumable cannot be bought again, so
					// they are not offered.
					if(currentItem.GetOwned() && currentItem.purchaseType != PurchaseType.Consumable)
					{
						continue;
					}
						
					PurchaseCoins purchaseCoin = currentItem.GetComponent<PurchaseCoins>();
					
					// The first valid pack whose coinNumber reaches the shortfall is offered, and
					// BUY starts that pack's own purchase.
					if(purchaseCoin != null && remainderNeeded <= currentItem.GetComponent<PurchaseCoins>().coinNumber)
					{
						popupShown = true;
						GenericPopup popup = GenericPopup.GetInstance(notEnoughCoinsMenu, UIMenuManager.StackOptions.Pop);
						string buyText = "You need " + remainderNeeded.ToString("#,##0") + " more coins." + "\n" + "Buy " + purchaseCoin.coinNumber.ToString("#,##0") + " for " + currentItem.GetStoreCostText() + "?";
						popup.ShowPopupAndTranslate(buyText, "CANCEL", null, "BUY", () => { currentItem.StartPurchase("notEnoughCoinsPopup"); });
						break;
					}
				}
				
				// Shown when no pack covers the shortfall; OK pushes the coin store menu.
				if(!popupShown)
				{
					GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
					popup.ShowPopupAndTranslate("Get more from the armory.", "CANCEL", null, "OK", () => { uiManager.TransitionToMenu(storeCoinsMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push); }, false, false);
				}
			}
		}
		else if(currencyType == CurrencyType.RealWorld)
		{
			if(Application.platform == RuntimePlatform.IPhonePlayer && alternativeCoinPurchaseAvailable)
			{
			}
			else if(testOffline)
			{
				successNow = true;
			}
			else if(saleItemValid && inAppVendor != null)
			{
				TriggerAnalyticsEvent("Attempt_Event", "Attempt: Purchase");
				inAppVendor.PurchaseProduct(storeItemID, purchaseQuantity);
			}
			else
			{
				// A message appears only when the device is offline; otherwise the call just
				// returns false.
				if(Application.internetReachability == NetworkReachability.NotReachable)
				{
					GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
					popup.ShowPopupAndTranslate("No internet connection.\n\nPlease connect to the internet and try again.", string.Empty, null, "OK", null, false, false);
				}
			}
		}
		
		if(successNow)
		{
			PurchaseSuccessful(purchaseQuantity);
		}
		
		return successNow;
	}

	/// <summary>
	/// Consumables can always be bought again; other types only while none are held.
	/// </summary>
	public bool CanPurchase()
	{
		if(purchaseType == PurchaseType.Consumable)
		{
			return true;
		}

		return GetQuantity() <= 0;
	}

	/// <summary>
	/// For a held item that cannot be bought again, selection is announced by message and sound
	/// instead of starting a purchase.
	/// </summary>
	public void Selected()
	{
		if(!CanPurchase())
		{
			SendMessage("OnStoreItemSelected", this, SendMessageOptions.DontRequireReceiver);
			
			if(audioSource != null && selectedSound != null)
			{
				audioSource.Stop();
				audioSource.clip = selectedSound;
				audioSource.Play();
			}
			
			return;
		}

		StartPurchase();
	}

	/// <summary>
	/// A positive change adds to quantity and a negative one adds to quantityUsed, so the history
	/// of grants and uses is kept. The final clamp keeps quantity at or above quantityUsed: with 3
	/// and 3, a change of -1 gives used 4, quantity raised to 4, held 0. The callback fires on this
	/// item with the shared count.
	/// </summary>
	private void ChangeQuantityBy(int additionQuantity)
	{
		if(sharedQuantity != null)
		{
			sharedQuantity.ChangeQuantityBy(additionQuantity);
		}
		else
		{
			if(additionQuantity > 0)
			{
				quantity += additionQuantity;
			}
			else if(additionQuantity < 0)
			{
				quantityUsed += Mathf.Abs(additionQuantity);
			}
		
			quantity = Mathf.Max(0, quantity);
			quantityUsed = Mathf.Max(0, quantityUsed);
			
			if(quantity < quantityUsed)
			{
				quantity = quantityUsed;
			}
		}

		if(onQuantityChanged != null)
		{
			onQuantityChanged.Invoke(GetQuantity());
		}
	}

	public void Gift()
	{
		Gift(false, purchaseQuantity);
	}
	
	/// <summary>
	/// The quantity parameter hides the field of the same name, and only the parameter is used
	/// here.
	/// </summary>
	public void Gift(bool playPurchasedSound, int quantity)
	{
		if(showUnlockedNotificationOnGift)
		{
			NotificationManager.GetInstance().ShowUnlockedNotification(this);
		}

		ChangeQuantityBy(quantity);
		SendMessage("OnStoreItemGifted", this, SendMessageOptions.DontRequireReceiver);

		FinishUnlock(playPurchasedSound);
	}

	public bool OnTrial()
	{
		return trialMissionCounter > 0;
	}
	
	/// <summary>
	/// Called on every mission end, so the counter keeps falling below zero when no trial runs. The
	/// end events fire only on the step from on-trial to off: with a count of 2, the second mission
	/// fires them.
	/// </summary>
	private void UpdateTrialState()
	{
		bool wasOnTrial = OnTrial();
		--trialMissionCounter;

		if(wasOnTrial && trialMissionCounter <= 0)
		{
			if(onTrialEnded != null)
			{
				onTrialEnded.Invoke();
			}

			NotificationManager.GetInstance().ShowTrialEndedNotification(this);
		}
	}
	
	public void StartTrial()
	{
		StoreNotificationManager.TrailOfferStarted();
		// Restarts the countdown, even if a trial is already running.
		trialMissionCounter = trialMissionCount;

		NotificationManager.GetInstance().ShowTrialStartedNotification(this);

		SendMessage("OnStoreItemTrialStarted", this, SendMessageOptions.DontRequireReceiver);
		
		if(onTrialStarted != null)
		{
			onTrialStarted.Invoke();
		}
	}

	/// <summary>
	/// Each prerequisite receives OnUpgrade with this item, then a save is triggered so the unlock
	/// persists.
	/// </summary>
	private void FinishUnlock(bool playPurchasedSound)
	{
		if(playPurchasedSound && audioSource != null)
		{
			audioSource.Stop();
			audioSource.clip = purchaseSound;
			audioSource.Play();
		}

		if(prerequisites != null)
		{
			for(int i = 0; i < prerequisites.Length; ++i)
			{
				prerequisites[i].SendMessage("OnUpgrade", this, SendMessageOptions.DontRequireReceiver);
			}
		}

		SaveGameManager.Trigger(SaveGameManager.onStoreItemPurchasedEvent);
	}

	public void PurchaseSuccessful(int purchasedQuantity)
	{
		ChangeQuantityBy(purchasedQuantity);
		
		TriggerAnalyticsEvent("Success_Event", "Success: Purchase");
		
		InGameAchievementManager.ReportAchievement("armory_purchase", 1);
		SendMessage("OnStoreItemPurchased", this, SendMessageOptions.DontRequireReceiver);

		FinishUnlock(true);

		// Real-world consumables are consumed with the vendor only after the units have been
		// credited locally.
		if(purchaseType == PurchaseType.Consumable &&
		   currencyType == CurrencyType.RealWorld &&
		   inAppVendor != null)
		{
			inAppVendor.ConsumeProduct(storeItemID);
		}
	}

	public void PurchaseRefunded(int refundQuantity)
	{
		ChangeQuantityBy(-1);
		SendMessage("OnStoreItemRefunded", refundQuantity, SendMessageOptions.DontRequireReceiver);

		SaveGameManager.Trigger(SaveGameManager.onStoreItemPurchasedEvent);
	}
	
	public void PurchasesFailed(int quantity)
	{
	}

	public void ResetItem()
	{
		// Local price is reset to the configured value, and counts are zeroed before Owned items
		// are granted their purchaseQuantity.
		realWorldLocalPrice = realWorldUserValue;
		
		quantity = 0;
		quantityUsed = 0;
		if(purchaseType == PurchaseType.Owned)
		{
			ChangeQuantityBy(purchaseQuantity);
		}
	}

	public string GetCostText()
	{
		return "r" + usedCost.ToString();
	}
	
	public string GetStoreCostText()
	{
		// && binds tighter than ||, so this returns empty for a once-off item already held or for
		// any Owned item.
		if(purchaseType == PurchaseType.OnceOff && GetQuantity() > 0 || purchaseType == PurchaseType.Owned)
		{
			return string.Empty;
		}
		
		if(Application.isEditor)
		{
			if(realWorldUserValue > 0)
			{
				// Editor-only display, for example a value of 1 shows as "$0.99"; zero or negative
				// values show the fixed fallback.
				return "$" + (realWorldUserValue - 0.01f).ToString();
			}
			else
			{
				return "$9.99";
			}
		}
		else if(currencyType == CurrencyType.RealWorld)
		{
			if(priceString == OFFLINE_STRING)
			{
				return string.Empty;
			}
			else
			{
				return currencySymbol + priceString;
			}
		}

		return string.Empty;
	}

	/// <summary>
	/// Uses a held unit, or buys one and then uses it. A successful purchase has already added
	/// purchaseQuantity, so with 3 per purchase 2 remain. Vendor purchases return false, so nothing
	/// is used on that path.
	/// </summary>
	public bool UseItem()
	{
		bool success = false;
		
		if(GetQuantity() > 0)
		{
			success = true;
		}
		else if(StartPurchase())
		{
			success = true;
		}
		
		if(success)
		{
			ChangeQuantityBy(-1);
		}
		
		return success;
	}

	/// <summary>
	/// Each value is preceded by its tag, and the end tag closes the record; the equipped state is
	/// taken from the equipment.
	/// </summary>
	public void Write(ref BinaryWriter writer)
	{
		writer.Write(ID_QUANTITY);
		writer.Write(quantity);
		
		writer.Write(ID_QUANTITY_USED);
		writer.Write(quantityUsed);

		writer.Write(ID_EQUIPPED);
		writer.Write(IsEquipped());

		writer.Write(ID_REAL_WORL_PURCHASE_COUNT);
		writer.Write(realWorldPurchaseCount);

		writer.Write(ID_STORE_ITEM_END);
	}

	/// <summary>
	/// With a null storeItem, values are still read, which keeps the stream positioned for the next
	/// record. mergeLoad keeps the larger of local and stored counts (local 5, stored 7 gives 7)
	/// and ignores the equipped state.
	/// </summary>
	public static void Read(StoreItem storeItem, ref BinaryReader reader, bool mergeLoad)
	{
		bool quantityReadNow = false;
		while(true)
		{
			string id = reader.ReadString();
			
			switch(id)
			{
				case ID_QUANTITY:
				{
					int quantityNow = reader.ReadInt32();
					if(storeItem != null)
					{
						if(mergeLoad)
						{
							quantityNow = Mathf.Max(storeItem.quantity, quantityNow);
						}

						storeItem.quantity = quantityNow;
						
						quantityReadNow = true;
					}
						
					break;
				}
				case ID_QUANTITY_USED:
				{
					int quantityUsedNow = reader.ReadInt32();
					if(storeItem != null)
					{
						if(mergeLoad)
						{
							quantityUsedNow = Mathf.Max(storeItem.quantityUsed, quantityUsedNow);
						}
						
						storeItem.quantityUsed = quantityUsedNow;
						
						quantityReadNow = true;
					}
						
					break;
				}
				case ID_EQUIPPED:
				{
					bool equppied = reader.ReadBoolean();
					if(storeItem != null && !mergeLoad)
					{
						storeItem.SetEquipped(equppied);
					}
						
					break;
				}
				case ID_REAL_WORL_PURCHASE_COUNT:
				{
					int readRealWorldPurchaseCount = reader.ReadInt32();
					if(storeItem != null)
					{
						if(mergeLoad)
						{
							storeItem.realWorldPurchaseCount = Mathf.Max(storeItem.realWorldPurchaseCount, readRealWorldPurchaseCount);
						}
						else
						{
							storeItem.realWorldPurchaseCount = readRealWorldPurchaseCount;
						}
					}
						
					break;
				}
				case ID_STORE_ITEM_END:
				{
					// The clamp and callback run only if a quantity field was applied, restoring
					// quantity >= quantityUsed after the two fields were set independently.
					if(storeItem != null && quantityReadNow)
					{
						if(storeItem.quantity < storeItem.quantityUsed)
						{
							storeItem.quantity = storeItem.quantityUsed;
						}

						if(storeItem.onQuantityChanged != null)
						{
							storeItem.onQuantityChanged.Invoke(storeItem.GetQuantity());
						}
					}
						
					return;
				}
			}
		}
	}

	public void OnEquip(Equipment equipment)
	{
	}

	public string GetAnalyticsEventDetailString()
	{
		return analyticsEventDetailString;
	}

	/// <summary>
	/// Tags the event as "Paid" for real-world items and "Achieve" otherwise, along with the
	/// category and game phase.
	/// </summary>
	public void TriggerAnalyticsEvent(string eventName, string eventDetail)
	{
		string moneyString;
		
		if(currencyType == CurrencyType.RealWorld)
		{
			moneyString = "Paid";
		}
		else
		{
			moneyString = "Achieve";
		}
		AnalyticsManager.OnStoreItemEvent(eventName, GetAnalyticsEventDetailString(), eventDetail, AnalyticsHelper.GetCustomStoreItemParameters(moneyString, category.ToString(), AnalyticsGamePhase.GetGamePhaseAnalyticsString()));
	}
}
