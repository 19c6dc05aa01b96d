/*
 * Chooses store items to advertise in notifications, driven by wallet, store-load and mission
 * events. PopulateNotificationLists rebuilds the candidate lists from the store catalogue when
 * store data loads or coins are spent. A mission start may then offer a rewarded-video trial of
 * one trial item. A mission completion may show one affordable coin weapon, a real-money weapon or
 * a coin-boost item. The static entry points reach the lists through the instance set in Awake and
 * return at once while it is null, and static counters and times limit how often each kind of
 * offer fires.
 */
using System.Collections.Generic;
using UnityEngine;

public class StoreNotificationManager : MonoBehaviour
{
	/// <summary>
	/// Shared working list for both offer paths. It is cleared before each use, so its contents
	/// only mean something within one call.
	/// </summary>
	private static List<StoreItem> scratchItems = new List<StoreItem>(10);
	/// <summary>
	/// Counts down on each skipped trial check and wraps back to 10 when it reaches zero.
	/// </summary>
	private static int showIAPWeaponCount = 3;
	/// <summary>
	/// Time.time of the last trial offer. The large negative start lets the interval check pass at
	/// once in the editor, where Awake leaves it alone.
	/// </summary>
	private static float lastTrialOfferTime = -10000.0f;
	private static float intialTrailOfferWaitPeriod = 180.0f;
	private static float trialOffFrequency = 600.0f;
	/// <summary>
	/// Eligible mission starts still to skip after an offer. It is decremented on each check that
	/// gets past the notification and level gates, and reset to 6 to 9 when an offer is made,
	/// because Random.Range's int upper bound is exclusive.
	/// </summary>
	private static int checkTrialCountMin = 0;
	private static int minLevelsCompletedToShowIAP = 5;
	
	private static StoreNotificationManager instance;
		
	private List<StoreItem> trialItems = new List<StoreItem>(10);
	private List<StoreItem> coinBoostIAPItems = new List<StoreItem>(10);
	private List<StoreItem> nonGunItems = new List<StoreItem>(100);
	private List<StoreItem> gunItems = new List<StoreItem>(20);

	/// <summary>
	/// Coin balance recorded at the previous affordability check. Coin items are offered only if
	/// they cost at least this much, so each check shows items that have newly come within reach.
	/// </summary>
	private int lastCheckedWeaponCoins = 0;
	private int lastCheckedItemCoins = 0;
	
	public NotificationManager notificationManager;
	private UIMenuManager uiMenuManager;
	public UIMenu[] notificationMenus;
	
	/// <summary>
	/// Counts down the mission completions left before real-money items may be shown again.
	/// </summary>
	private int checkCount = 0;
	
	private void Awake()
	{
		// If app not in editor, don't allow a trial on the first checkpoint respawn
		if(!Application.isEditor){
			// Moves the first possible trial offer to 180 seconds after Awake. For example, at
			// Time.time 0 this stores -420, and -420 + 600 stops exceeding Time.time once it
			// reaches 180.
			lastTrialOfferTime = Time.time - trialOffFrequency + intialTrailOfferWaitPeriod;
		}
		
		uiMenuManager = UIMenuManager.GetInstance();
		instance = this;
		// OnDestroy removes these same five handlers, so the static events do not keep calling a
		// destroyed instance.
		Wallet.onCoinsAdded +=	CoinsAdded;
		Wallet.onCoinsSpent +=  CoinsSpent;
		Store.onStoreDataLoaded +=	OnStoreDataLoaded;
		MissionEvents.onMissionStart += ShowTrialItems;
		MissionEvents.onMissionComplete += CheckAffordableItems;
	}
	
	private void OnDestroy()
	{
		Wallet.onCoinsAdded -=	CoinsAdded;
		Wallet.onCoinsSpent -=  CoinsSpent;
		Store.onStoreDataLoaded -=	OnStoreDataLoaded;
		MissionEvents.onMissionStart -= ShowTrialItems;
		MissionEvents.onMissionComplete -= CheckAffordableItems;
	}

	private void Start()
	{	
		PopulateNotificationLists();

		if(Application.isEditor){
			// trialOffFrequency is static, so the shorter editor interval also stays in effect for
			// any later instance.
			trialOffFrequency = 120.0f;
		}
	}
	
	/// <summary>
	/// Sorts a copy of the catalogue by ascending cost, drops hidden items and owned
	/// non-consumables, and fills every list from that copy, so each list is ordered cheapest
	/// first. One item can land in several lists; an unowned weapon that can be trialed goes into
	/// both gunItems and trialItems.
	/// </summary>
	private void PopulateNotificationLists()
	{
		trialItems.Clear();
		coinBoostIAPItems.Clear();
		nonGunItems.Clear();
		gunItems.Clear();	
		
		List<StoreItem> iapItems = new List<StoreItem>();
		iapItems.AddRange(Store.GetStoreItems());
		iapItems.Sort( 
			delegate (StoreItem item1, StoreItem item2)
			{
				return item1.GetCost().CompareTo(item2.GetCost());
			}
		); 
		
		// Walks backwards so that RemoveAt does not shift the items still to be visited.
		for (int i = iapItems.Count - 1; i >= 0; i--)
		{
			if (iapItems[i].GetOwned() && iapItems[i].purchaseType != StoreItem.PurchaseType.Consumable)
			{
				iapItems.RemoveAt(i);
			}
			else if (iapItems[i].category == StoreItem.Category.Hidden)
			{
				iapItems.RemoveAt(i);
			}
			else
			{
				continue;
			}
		}

		for(int i = 0; i < iapItems.Count; i++){
			if(iapItems[i].coinBoosterNotifcationItem && !iapItems[i].GetOwned()){
				coinBoostIAPItems.Add(iapItems[i]);
			}
		}

		for(int i = 0; i < iapItems.Count; i++){	
			if(iapItems[i].category == StoreItem.Category.Clothes){
				// Owned consumables survive the removal above and can be bought again, so they
				// stay candidates.
				if(!iapItems[i].GetOwned() || iapItems[i].purchaseType == StoreItem.PurchaseType.Consumable){
					nonGunItems.Add(iapItems[i]);
				}
			}
		}
		
		for(int i = 0; i < iapItems.Count; i++){	
			if(iapItems[i].category == StoreItem.Category.Weapons && !iapItems[i].GetOwned()){
				gunItems.Add(iapItems[i]);	
			}
		}
		
		for(int i = 0; i < iapItems.Count; i++){
			if (iapItems[i].canBeTrialed && !iapItems[i].GetOwned())
			{
				trialItems.Add(iapItems[i]);	
			}
		}
	}
	
	private void CheckAffordableGuns(){

	}
	
	public static void ShowTrialItems()
	{
		if(instance == null)
		{
			return;
		}
		
		// Returns while a notification still has display time left, so two notifications never
		// overlap.
		if( instance.notificationManager != null && instance.notificationManager.GetDisplayTimeLeft() > 0.0f )
		{
			return;
		}

		if(PersistantLevelDataManager.GetInstance().GetLevelsCompletedCount() < minLevelsCompletedToShowIAP)
		{
			return;
		}

		// The counter drops before the test, so after a reset to 7 the next six eligible starts
		// are skipped and the seventh may offer a trial. That seventh start also needs a rewarded
		// video to be ready and trialOffFrequency seconds to have passed.
		checkTrialCountMin--;

		if(!FyberManager.HasRewardedVideoAd() || (lastTrialOfferTime + trialOffFrequency) > Time.time || checkTrialCountMin > 0){
		
			showIAPWeaponCount--;
			
			if(showIAPWeaponCount <= 0){
				showIAPWeaponCount = 10;
			}
		
			return;	
		}
		
		scratchItems.Clear();
		for(int i = 0; i < instance.trialItems.Count; i++)
		{
			// Ownership and trial state are checked again here because the list is rebuilt only
			// when the store loads or coins are spent.
			if(instance.trialItems[i].GetOwned() || instance.trialItems[i].OnTrial()){
				continue;
			}
			
			scratchItems.Add(instance.trialItems[i]);	
		}
		
		if( scratchItems.Count <= 0 )
		{
			return;
		}

		if(!FyberManager.HasRewardedVideoAd())
		{
			FyberManager.RequestRewardedVideoAd();
		}

		checkTrialCountMin = Random.Range(6, 10);
		lastTrialOfferTime = Time.time;

		int index = Random.Range(0, scratchItems.Count);
		instance.notificationManager.ShowAdWatchTrialNotification(scratchItems[index]);
	}
	
	/// <summary>
	/// Applies the same throttle reset as a shown offer, so a trial started elsewhere also restarts
	/// the wait.
	/// </summary>
	public static void TrailOfferStarted()
	{
		checkTrialCountMin = Random.Range(6, 10);
		lastTrialOfferTime = Time.time;	
	}

	/// <summary>
	/// Real-money items are allowed only on every second or third call, because checkCount is reset
	/// to Random.Range(2, 4), and only after enough levels are completed. Coin items can appear on
	/// any call. For example, if the balance was 300 at the last check and is now 800, weapons
	/// costing from 300 up to 799 are the coin candidates.
	/// </summary>
	public static void CheckAffordableItems()
	{	
		if(instance == null)
		{
			return;
		}
		
		if( instance.notificationManager != null && instance.notificationManager.GetDisplayTimeLeft() > 0.0f )
		{
			return;
		}
		
		instance.checkCount--;
		
		bool displayIAPItems = instance.checkCount <= 0 && PersistantLevelDataManager.GetInstance().GetLevelsCompletedCount() >= minLevelsCompletedToShowIAP;
		
		if(instance.checkCount <= 0)
		{
			instance.checkCount = Random.Range(2, 4);
		}
		
		instance.DisplayRandomItem(instance.gunItems, instance.lastCheckedItemCoins, displayIAPItems);
		instance.lastCheckedItemCoins = Wallet.GetCoins();
	}
	
	public static void NotificationShown(StoreItem displayedItem)
	{
		if( instance == null )
		{
			return;
		}
	}
	
	/// <summary>
	/// Returns true only while the current menu is one of notificationMenus, so an empty array
	/// blocks every notification.
	/// </summary>
	private bool CanNotify()
	{
		for (int i = 0; i < notificationMenus.Length; ++i)
		{
			if (uiMenuManager.IsCurrentMenu(notificationMenus[i]))
			{
				return true;
			}
		}
		
		return false;
	}
	
	private void DisplayRandomItem(List<StoreItem> items, int minCoins, bool displayIAPItems)
	{	
		int coins = Wallet.GetCoins();
		
		if( !CanNotify() || items.Count == 0 )
		{
			return;
		}

		scratchItems.Clear();
		
		if(scratchItems.Count == 0){
			for(int i = 0; i < items.Count; i++)
			{
				if (items[i].GetOwned()) 
				{
					continue;
				}
				
				// A coin item must cost strictly less than the balance and at least minCoins, and
				// items with a sharedQuantity are never offered this way.
				if(items[i].currencyType == StoreItem.CurrencyType.InGame || items[i].AlternateCoinPurchaseAvailable())
				{	
					if( items[i].GetCost() < coins 
						&& items[i].GetCost() >= minCoins &&
						items[i].sharedQuantity == null) 
					{
						scratchItems.Add(items[i]);	
						continue;
					}
				}
				
				// Real-money items without a coin alternative are added regardless of the balance,
				// but only when displayIAPItems allows them.
				if(!items[i].AlternateCoinPurchaseAvailable() && items[i].currencyType == StoreItem.CurrencyType.RealWorld && displayIAPItems)
				{
					scratchItems.Add(items[i]);
				}
			}
		}
			
		// Hack to display coin boost IAPs sometimes
		if(coinBoostIAPItems.Count > 0 && scratchItems.Count == 0 && displayIAPItems){
			// Allows only boosts whose value is at most three times the user value plus 5; a user
			// value of 10 admits items valued up to 35.
			for(int i = 0; i < coinBoostIAPItems.Count; i++){
				if(coinBoostIAPItems[i].realWorldUserValue <= Store.GetUserValue() * 3.0f + 5.0f)
				{
					scratchItems.Add(coinBoostIAPItems[i]);	
				}
			}
		}
		
		if( scratchItems.Count > 0 )
		{
			int index = Random.Range(0, scratchItems.Count);
			StoreItem displayedItem = scratchItems[index];
			notificationManager.ShowNotification(displayedItem);
			// Removes the shown item so that it is not offered again until the lists are rebuilt.
			// A coin-boost item is not in this list, so List.Remove leaves the list unchanged and
			// that item can appear again.
			items.Remove(displayedItem);
		}
	}
	
	public void CoinsAdded( int coins)
	{
		CheckAffordableGuns();
	}
	
	public void CoinsSpent(int coins)
	{
		// Takes the handler's argument as the new threshold for both checks and rebuilds the
		// lists, so purchased items drop out.
		lastCheckedItemCoins = coins;
		lastCheckedWeaponCoins = coins;
		PopulateNotificationLists();
	}
	
	public void OnStoreDataLoaded()
	{
		PopulateNotificationLists();
	}
}
