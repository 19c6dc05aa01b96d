/*
 * Queues in-game achievement, mini-goal and store notifications from callers and shows them one at
 * a time. Update hides each notification object once its animation stops, then shows at most one
 * queued item per frame, and only while no notification animation is playing. Order is trial
 * started, trial ended, ad-watch offer, achievement, mini goal, affordable item, unlocked item;
 * store notifications wait while a listed menu or any popup is current, but achievements and mini
 * goals do not. Spending coins or reloading store data drops the queued affordable items.
 */
using UnityEngine;
using System.Collections.Generic;

public class NotificationManager : MonoBehaviour
{
	/// <summary>
	/// Set by every Awake, so the most recently woken manager is the one GetInstance returns.
	/// </summary>
	static NotificationManager instance;

	public InGameAchievementNotificationUI achievementNotification;
	public InGameMiniGoalNotificationUI miniGoalNotification;
	public StoreItemNotificationUI storeItemNotification;
	public StoreItemAdWatchNotificationUI storeItemAdWatchNotification;
	public UIMenu[] noNitificationMenus;

	/// <summary>
	/// True once the current ad-watch offer's placement has been tracked, so analytics records it
	/// once while the offer waits for an ad.
	/// </summary>
	bool placementActive = false;

	/// <summary>
	/// These numbers are initial capacities, not limits; each queue grows as needed.
	/// </summary>
	Queue<InGameAchievement> completedAchievements = new Queue<InGameAchievement>(5);
	Queue<InGameAchievement> completedMiniGoals = new Queue<InGameAchievement>(5);
	Queue<StoreItem> affordableStoreItems = new Queue<StoreItem>(5);
	Queue<StoreItem> unlockedStoreItems = new Queue<StoreItem>(5);
	Queue<StoreItem> trialStartedNotification = new Queue<StoreItem>(3);
	Queue<StoreItem> trialEndedNotification = new Queue<StoreItem>(3);
	Queue<StoreItem> adWatchNotification = new Queue<StoreItem>(5);

	public static NotificationManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		Wallet.onCoinsSpent += CoinsSpent;
		Store.onStoreDataLoaded += OnStoreDataLoaded;
	}

	void OnDestroy()
	{
		Store.onStoreDataLoaded -= OnStoreDataLoaded;
		Wallet.onCoinsSpent -= CoinsSpent;
	}

	public void ShowNotification(InGameAchievement achievement)
	{
		if (achievement.achievementType == InGameAchievement.AchievementType.MiniGoal)
			completedMiniGoals.Enqueue(achievement);
		else
			completedAchievements.Enqueue(achievement);
	}

	public void ShowNotification(StoreItem storeItem)
	{
		affordableStoreItems.Enqueue(storeItem);
	}

	public void ShowUnlockedNotification(StoreItem storeItem)
	{
		unlockedStoreItems.Enqueue(storeItem);
	}

	public void ShowTrialStartedNotification(StoreItem storeItem)
	{
		StoreNotificationManager.TrailOfferStarted();
		trialStartedNotification.Enqueue(storeItem);
	}

	public void ShowTrialEndedNotification(StoreItem storeItem)
	{
		trialEndedNotification.Enqueue(storeItem);
	}

	public void ShowAdWatchTrialNotification(StoreItem storeItem)
	{
		// Only the newest ad-watch offer is kept, and resetting placementActive lets its placement
		// be tracked afresh.
		adWatchNotification.Clear();
		placementActive = false;
		adWatchNotification.Enqueue(storeItem);
	}

	public bool NotificationActive()
	{
		return achievementNotification.animationNode.isPlaying || miniGoalNotification.animationNode.isPlaying || storeItemNotification.animationNode.isPlaying || storeItemAdWatchNotification.animationNode.isPlaying;
	}

	public float GetDisplayTimeLeft()
	{
		// Sums the time still needed by the achievement, affordable item, mini goal and ad-watch
		// notifications for their queued counts; the trial and unlocked queues do not enter the
		// sum.
		return achievementNotification.GetDisplayTimeLeft(completedAchievements.Count) + storeItemNotification.GetDisplayTimeLeft(affordableStoreItems.Count) 
			+ miniGoalNotification.GetDisplayTimeLeft(completedMiniGoals.Count) + storeItemAdWatchNotification.GetDisplayTimeLeft(adWatchNotification.Count);
	}
	
	void Update()
	{
		if (!achievementNotification.animationNode.isPlaying && achievementNotification.gameObject.activeSelf)
			achievementNotification.gameObject.SetActive(false);

		if (!miniGoalNotification.animationNode.isPlaying && miniGoalNotification.gameObject.activeSelf)
			miniGoalNotification.gameObject.SetActive(false);

		if (!storeItemNotification.animationNode.isPlaying && storeItemNotification.gameObject.activeSelf)
			storeItemNotification.gameObject.SetActive(false);

		if (!storeItemAdWatchNotification.animationNode.isPlaying && storeItemAdWatchNotification.gameObject.activeSelf)
			storeItemAdWatchNotification.gameObject.SetActive(false);

		// Store notifications are held back while the current menu is one of noNitificationMenus
		// or a popup is open.
		bool canPopoNotifications = true;
		for (int i = 0; i < noNitificationMenus.Length; ++i) {
			if (UIMenuManager.GetInstance().IsCurrentMenu(noNitificationMenus[i]))
				canPopoNotifications = false;
		}

		if (UIPopupMananger.GetInstance().GetCurrentMenu() != null)
			canPopoNotifications = false;

		if (canPopoNotifications && trialStartedNotification.Count > 0 && !NotificationActive()) {
			storeItemNotification.gameObject.SetActive(true);
			storeItemNotification.ShowTrialStartedNotifcation(trialStartedNotification.Dequeue());
			return;
		}
		if (canPopoNotifications && trialEndedNotification.Count > 0 && !NotificationActive()) {
			storeItemNotification.gameObject.SetActive(true);
			storeItemNotification.ShowTrialFinishedNotifcation(trialEndedNotification.Dequeue());
			return;
		}
		if (canPopoNotifications && adWatchNotification.Count > 0 && !NotificationActive()) {
			if (!placementActive) {
				placementActive = true;
				UnityAnalyticsManager.TrackRewardedVideoPlacement(StoreItemAdWatchNotificationUI.GetPlacementID(adWatchNotification.Peek()));
			}

			// If no rewarded video is ready the offer stays queued, lower-priority notifications
			// may show this frame, and it is retried next frame.
			if (FyberManager.HasRewardedVideoAd()) {
				storeItemAdWatchNotification.gameObject.SetActive(true);
				storeItemAdWatchNotification.ShowNotifcation(adWatchNotification.Dequeue());
				return;
			}
		}
		// Achievements and mini goals skip the canPopoNotifications check, so they appear over
		// blocking menus and popups.
		if (completedAchievements.Count > 0 && !NotificationActive()) {
			achievementNotification.gameObject.SetActive(true);
			achievementNotification.ShowAchievementPopup(completedAchievements.Dequeue());
			return;
		}
		if (completedMiniGoals.Count > 0 && !NotificationActive()) {
			miniGoalNotification.gameObject.SetActive(true);
			miniGoalNotification.ShowAchievementPopup(completedMiniGoals.Dequeue());
			return;
		}
		if (canPopoNotifications && affordableStoreItems.Count > 0 && !NotificationActive()) {
			storeItemNotification.gameObject.SetActive(true);
			storeItemNotification.ShowNotifcation(affordableStoreItems.Dequeue());
			return;
		}
		if (canPopoNotifications && unlockedStoreItems.Count > 0 && !NotificationActive()) {
			storeItemNotification.gameObject.SetActive(true);
			storeItemNotification.ShowUnlockedNotifcation(unlockedStoreItems.Dequeue());
			return;
		}
	}

	public void CoinsSpent(int coins)
	{
		// Spending coins can make queued items unaffordable, so the whole queue is discarded.
		affordableStoreItems.Clear();
	}

	void OnStoreDataLoaded()
	{
		affordableStoreItems.Clear();
	}

	public void ClearAffordableItems()
	{
		affordableStoreItems.Clear();
	}

	public void ClearUnlockItems()
	{
		unlockedStoreItems.Clear();
	}

	public void ClearTrialItems()
	{
		adWatchNotification.Clear();
		trialStartedNotification.Clear();
		trialEndedNotification.Clear();
	}
}
