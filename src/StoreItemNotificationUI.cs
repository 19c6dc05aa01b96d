/*
 * Shows a timed notification for a store item in several forms: a purchase offer with a price, an
 * unlocked notice, and trial started and finished notices. Each form sets the title, the icon and
 * the price fields, picks a description and restarts one animation. Awake maps each configured
 * category to its menu instance and that menu's StoreMenu. Pressed uses these maps to open the
 * item's store page, or starts a direct purchase for unowned real-world items.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class StoreItemNotificationUI : MonoBehaviour
{
	public UIMenuManager uiMenuManager;
	public  TextMesh uiTitle;
	public TextMesh uiCoinPrice;
	public TextMesh uiRealPrice;
	public Renderer uiIcon;
	public  Animation animationNode;
	public float dismissAnimationeTime;
	private string animationName = string.Empty;
	[Serializable]
	public class CategoryMenuMap
	{
		public StoreItem.Category category;
		public UIMenu menu;
	}
	
	private Dictionary<StoreItem.Category, UIMenu> menuMap = new Dictionary<StoreItem.Category, UIMenu>(4);
	private Dictionary<StoreItem.Category, StoreMenu> storeMenuMap = new Dictionary<StoreItem.Category, StoreMenu>(4);

	StoreItem notificationStoreItem;
	public UIMenu[] pushPauseMenus;
	public UIMenu pauseMenu;
	public UIMenu storeMainMenu;
	public CategoryMenuMap[] menuMapDef;

	[Serializable]
	public class CategoryDescriptionText
	{
		public StoreItem.Category category;
		public string descriptionTry;
		public string descriptionUnlocked;
	}

	public TextMesh description;
	public CategoryDescriptionText[] descriptionsText;
	public string itemUnlockedDescription;
	private float maxTextWidth;

	void Awake()
	{
		uiMenuManager = UIMenuManager.GetInstance();
		// Dictionary.Add throws if menuMapDef lists the same category twice.
		for(int i = 0; i < menuMapDef.Length; ++i)
		{
			UIMenu menu = uiMenuManager.GetUIMenuInstance(menuMapDef[i].menu);
			StoreMenu storeMenu = menu.GetComponentInChildren<StoreMenu>();
			
			menuMap.Add(menuMapDef[i].category, menu);
			storeMenuMap.Add(menuMapDef[i].category, storeMenu);
		}
		animationName = animationNode.clip.name;
		maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
	}

	/// <summary>
	/// Remaining time of the current play plus countLeft full plays: length 4, time 1.5 and
	/// countLeft 2 give 10.5.
	/// </summary>
	public float GetDisplayTimeLeft(int countLeft)
	{
		float timeLeft = 0;
		
		AnimationState state = animationNode[animationName];

		if (state == null)
			return 0;

		if (animationNode.isPlaying)
		{
			timeLeft += state.length - state.time;
		}
		
		timeLeft += countLeft * animationNode.clip.length;
		
		return timeLeft;
	}

	public void ShowNotifcation(StoreItem storeItem)
	{
		StoreNotificationManager.NotificationShown(storeItem);
		notificationStoreItem = storeItem;
		uiTitle.text = storeItem.displayTitle;
		
		uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);

		uiRealPrice.text = string.Empty;
		
		// Real-money items without a coin alternative show only a vendor price, and only once that
		// price is valid; all other items show the coin cost.
		if(storeItem.currencyType == StoreItem.CurrencyType.RealWorld && !storeItem.AlternateCoinPurchaseAvailable())
		{
			uiCoinPrice.text = string.Empty;

			if(storeItem.SaleItemValid)
			{
				uiRealPrice.text = storeItem.GetStoreCostText();
			}
		}
		else
		{
			uiCoinPrice.text = storeItem.GetCostText();
			uiRealPrice.text = string.Empty;
		}

		// The last matching category entry wins; with no match, the previous description text
		// stays.
		for(int i = 0; i < descriptionsText.Length; ++i)
		{
			if(descriptionsText[i].category == storeItem.category)
			{
				description.text = TextBoundsHelper.GetTextInBounds(description, descriptionsText[i].descriptionTry, maxTextWidth);
			}
		}

		animationNode.Play();
		animationNode[animationName].time = 0;
	}

	public void ShowUnlockedNotifcation(StoreItem storeItem)
	{
		StoreNotificationManager.NotificationShown(storeItem);
		notificationStoreItem = storeItem;
		uiTitle.text = storeItem.displayTitle;
		
		uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);

		uiCoinPrice.text = string.Empty;
		uiRealPrice.text = string.Empty;

		for(int i = 0; i < descriptionsText.Length; ++i)
		{
			if(descriptionsText[i].category == storeItem.category)
			{
				description.text = TextBoundsHelper.GetTextInBounds(description, descriptionsText[i].descriptionUnlocked, maxTextWidth, 2);
			}
		}

		animationNode.Play();
		animationNode[animationName].time = 0;
	}

	public void ShowTrialStartedNotifcation(StoreItem storeItem)
	{
		StoreNotificationManager.NotificationShown(storeItem);
		notificationStoreItem = storeItem;
		uiTitle.text = storeItem.displayTitle;
		
		uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);

		uiCoinPrice.text = string.Empty;
		uiRealPrice.text = string.Empty;

		string des = LocalisationManager.GetPluralString(storeItem.trialMissionCount, "PLURAL_MISSION");
		des = LocalisationManager.InsertValueString(storeItem.trialStartedDescription, des);
		description.text = TextBoundsHelper.GetTextInBounds(description, des, maxTextWidth, 2);

		animationNode.Play();
		animationNode[animationName].time = 0;
	}

	public void ShowTrialFinishedNotifcation(StoreItem storeItem)
	{
		StoreNotificationManager.NotificationShown(storeItem);
		notificationStoreItem = storeItem;
		uiTitle.text = storeItem.displayTitle;
		
		uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);

		uiCoinPrice.text = string.Empty;
		uiRealPrice.text = string.Empty;

		description.text = TextBoundsHelper.GetTextInBounds(description, storeItem.trialEndedDescription, maxTextWidth);

		animationNode.Play();
		animationNode[animationName].time = 0;
	}

	public void Pressed()
	{
		// A direct purchase is made only for a non-coin, unowned, real-world item that has a valid
		// price and no coin alternative.
		if(notificationStoreItem.category != StoreItem.Category.Coins &&
		   !notificationStoreItem.GetOwned() &&
		   notificationStoreItem.currencyType == StoreItem.CurrencyType.RealWorld &&
		   notificationStoreItem.SaleItemValid &&
		   !notificationStoreItem.AlternateCoinPurchaseAvailable())
		{
			notificationStoreItem.StartPurchase();
			Dismiss();
		}
		else if(menuMap.ContainsKey(notificationStoreItem.category))
		{
			StoreMenu storeMenu = storeMenuMap[notificationStoreItem.category];
			
			bool showPauseMenu = false;
			for(int i = 0; i < pushPauseMenus.Length; ++i)
			{
				if(uiMenuManager.IsCurrentMenu(pushPauseMenus[i]))
				{
					showPauseMenu = true;
					break;
				}
			}

			// When the current menu is one of pushPauseMenus, the pause menu is pushed first so it
			// sits beneath the store.
			if(showPauseMenu)
			{
				uiMenuManager.ShowMenu(pauseMenu, UIMenuManager.StackOptions.Push);
			}
			
			// The main store only transitions off, then the category StoreMenu loads and
			// transitions on with the item selected.
			uiMenuManager.TransitionToMenu(
				storeMainMenu,
				UIMenuManager.TransitionType.Forward,
				UIMenuManager.StackOptions.Push,
				UIMenuManager.TransitionOptions.TransitionOffOnly);
			
			storeMenu.LoadMenuAsync(
				UIMenuManager.StackOptions.Push,
				UIMenuManager.TransitionOptions.TransitionOnOnly,
				notificationStoreItem);
			
			Dismiss();
			
			return;
		}
	}

	public void Dismiss()
	{
		// Jumps forward to the dismiss point, never backward.
		animationNode[animationName].time = Mathf.Max(animationNode[animationName].time, dismissAnimationeTime);
	}
}
