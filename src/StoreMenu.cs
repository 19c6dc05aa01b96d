/*
 * Builds and refreshes a scrolling list of store entries for one category. Initialise reads the
 * items from Store, filters them by displayCategory and instantiates one StoreMenuItem per item,
 * either one per frame through Generate or all at once. Coroutines run on the UIMenuManager
 * instance rather than on this component. LoadMenu can show a loading menu first, then moves to
 * the store menu and scrolls to a requested item. Store events refresh the coin total and every
 * entry, and FreeMenu destroys the entries so the next load rebuilds them.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;


public class StoreMenu : MonoBehaviour {
	public GameObject storeMenuItem;
	public UIMenu storeMenu;
	private UIMenuManager uiManager;
	public UIMenu loadingMenu;
	
	private StoreItem[] storeItems;
	public Vector3 startPosition = Vector3.zero;
	public Vector3 itemSpacing = Vector3.zero;
	public Transform storeItemParent;
	public StoreItem.Category displayCategory = StoreItem.Category.Coins;
	public UIDragScroll scroller;
	private List<StoreMenuItem> storeItemsList;
	private List<StoreItem> categoryItems;
	public TextMesh coinsDisplay;
	
	private bool initialised;
	private StoreItem focusItem;
	
	private bool destroyMenuOnDeactivate;
	private bool showLoadingScreen;
	private bool testLoadingScreen;
	private bool testMenuDestroy;
	
	/// <summary>
	/// Runs only once until FreeMenu clears initialised, and again while the store has no items; the
	/// flag is set before any yield so re-entrant calls from UpdateStoreItemsInternal do nothing.
	/// </summary>
	IEnumerator Initialise(bool async)
	{
		if( !initialised || storeItems == null )
		{
			initialised = true;
			
			storeItems = Store.GetStoreItems();
			
			if(storeItems != null)
			{
				// The filter runs once per build, so a later change to displayCategory has no
				// effect until FreeMenu clears initialised.
				categoryItems = GetCategotyItems();
				storeItemsList = new List<StoreMenuItem>( categoryItems.Count );
				
				if(async)
				{
					// Waiting here means FocusOnStoreItem runs only after every entry exists.
					yield return uiManager.StartCoroutine( Generate() );
				}
				else
				{
					GenerateStoreItems();
					scroller.GenerateScrollLimit();
				}
				
				// Also consumes a focusItem that LoadMenu set before its entry had been created.
				FocusOnStoreItem ();
			}
		}
	}

	List<StoreItem> GetCategotyItems()
	{
		List<StoreItem> items = new List<StoreItem>(storeItems.Length);
		
		for(int i = 0; i < storeItems.Length; i++)
		{
			// An item is shown if it or the menu uses the All category, or if the categories
			// match. A Coins menu shows Coins items and All items.
			if(storeItems[i].category == StoreItem.Category.All || displayCategory == StoreItem.Category.All || storeItems[i].category == displayCategory)
				items.Add(storeItems[i]);
		}
		
		return items;
	}

	IEnumerator Generate()
	{
		int totalCoins = Wallet.GetCoins();
		// The label shows a fixed prefix followed by the wallet total.
		coinsDisplay.text = "r" + totalCoins.ToString();

		Vector3 position = startPosition;

		for(int i = 0; i < categoryItems.Count; i++)
		{
			StoreMenuItem menuItem = GenerateStoreItem(position, categoryItems[i], i);
			menuItem.UpdateStoreItem(totalCoins);
			position += itemSpacing;
			// The scroll limit is recomputed after each new entry, so the scroll range grows as
			// entries appear.
			scroller.GenerateScrollLimit();
			yield return null;
		}

		// This starts Initialise again, but initialised is already true, so only the refresh runs.
		UpdateStoreItems();
	}
	
	public void LoadMenuAsync(UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption)
	{
		uiManager.StartCoroutine(LoadMenu(stackOption, tranitionOption, null));
	}
	
	public void LoadMenuAsync(UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption, StoreItem newFocusItem)
	{
		uiManager.StartCoroutine(LoadMenu(stackOption, tranitionOption, newFocusItem));
	}
	
	public static void LoadMenuAsyncStatic(UIMenu menu, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption)
	{
        LoadMenuAsyncStatic(menu, stackOption, tranitionOption, null);
	}

    public static void LoadMenuAsyncStatic(UIMenu menu, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption, StoreItem newFocusItem)
	{
		// Resolves the live instance the manager holds under the same name. If there is none, or
		// it lacks a StoreMenu, nothing happens.
		UIMenu menuInstance = UIMenuManager.GetInstance().GetMenu(menu.name);
		
		if(menuInstance != null)
		{
			StoreMenu storeMenu = menuInstance.GetComponent<StoreMenu>();
			if(storeMenu != null)
			{
				storeMenu.LoadMenuAsync(stackOption, tranitionOption, newFocusItem);
			}
		}
	}
	
	IEnumerator LoadMenu(UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions tranitionOption, StoreItem newFocusItem)
	{
		// The loading menu is used only for a build that has not happened yet and only when
		// showLoadingScreen is on.
		if(!initialised && showLoadingScreen)
		{
			float timeDelay = uiManager.TransitionToMenu(loadingMenu, UIMenuManager.TransitionType.Forward, stackOption, tranitionOption);
			
			// Counts down the loading menu's transition time one frame at a time before the build
			// starts.
			while(timeDelay > 0.0f)
			{
				timeDelay -= DeltaRealtime.deltaRealtimeCapped;
				yield return null;
			}
			
			Store.RequestOnlineProductInformationIfNeeded();
			
			// Waits for the frame-by-frame build, then refreshes the coin text and every entry.
			yield return StartCoroutine( Initialise(true) );
            UpdateStoreItemsInternal();

			// Moves to the store with StackOptions.Pop; only the loading transition used the
			// caller's stack and transition options.
			uiManager.TransitionToMenu(storeMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop);
		}
		else
		{
			// If the menu is not built yet, UpdateStoreItems starts Initialise(true) on the
			// manager without waiting, and the entries appear over the following frames.
			UpdateStoreItems();
			
			uiManager.TransitionToMenu(storeMenu, UIMenuManager.TransitionType.Forward, stackOption, tranitionOption);
		}
		
		if( newFocusItem != null )
        {
			focusItem = newFocusItem;
			// If the entry does not exist yet, focusItem stays set and Initialise applies it after
			// the build.
			FocusOnStoreItem();
		}
	}
	
	void FocusOnStoreItem()
	{
		if( focusItem != null )
		{
			// The true argument includes inactive children, so entries on hidden pages are found.
			StoreMenuItem[] menuItems = scroller.GetComponentsInChildren<StoreMenuItem>(true);
			for( int i = 0; i < menuItems.Length; i++ )
			{
				if( menuItems[i].StoreItem == focusItem )
				{
					// Scrolls by the entry's offset from the first slot: an entry at local (0, -3,
					// 0) with startPosition zero sets the scroller to (0, 3, 0).
					scroller.SetScrollerPosition( -(menuItems[i].positionNode.transform.localPosition - startPosition), false );
					// Cleared only on a match, so an unmatched focus request waits for a later
					// call.
					focusItem = null;
					break;
				}
			}
		}
	}
	
	private void GenerateStoreItems()
    {
		Vector3 position = startPosition;

		for(int i = 0; i < categoryItems.Count; i++)
        {
			GenerateStoreItem(position, categoryItems[i], i);
			position += itemSpacing;
		}

		UpdateStoreItems();
		// Each entry already loaded its icon in StoreMenuItem.Initialise; this pass loads them
		// again, one entry per frame.
		uiManager.StartCoroutine( LoadIcons() );
	}
	
	private IEnumerator LoadIcons()
	{
		if( storeItemsList != null )
		{
			for(int i=0; i<storeItemsList.Count; i++)
			{
				storeItemsList[i].LoadIcon();
				yield return null;
			}
		}
	}
	
	private StoreMenuItem GenerateStoreItem(Vector3 localPosition, StoreItem storeItem, int index)
	{
		GameObject menuItemObject = Instantiate(storeMenuItem, storeItemParent.position, storeItemParent.rotation) as GameObject;
		// The entry is spawned at the parent's pose and then parented; StoreMenuItem.Initialise
		// then places it by setting positionNode's local position.
		menuItemObject.transform.parent = storeItemParent;

		StoreMenuItem menuItem = menuItemObject.GetComponent<StoreMenuItem>();
		menuItem.Initialise(this, storeItem, localPosition);
		// Records the entry's position in the filtered list.
		menuItem.DefaultListIndex = index;
		storeItemsList.Add(menuItem);
		
		return menuItem;
	}

	public void UpdateStoreItems()
	{
		Store.RequestOnlineProductInformationIfNeeded();
		UpdateStoreItemsInternal();
	}
	
	private void UpdateStoreItemsInternal()
	{
		// Initialise runs on every refresh but does nothing once built, so on the first call this
		// is what starts the async build.
		uiManager.StartCoroutine(Initialise(true));
		
		// Before any entry exists, the refresh stops here and does not touch the coin text.
		if(storeItemsList == null || storeItemsList.Count == 0)	return;
		int totalCoins = Wallet.GetCoins();
		coinsDisplay.text = "r" + totalCoins.ToString();
		
		for(int i = 0; i < storeItemsList.Count; i++)
		{
			storeItemsList[i].UpdateStoreItem(totalCoins);
		}
	}
	
	public void OnVendorStoreItemDataReceived()
	{
		// Store events are ignored until a build has started, and again after FreeMenu.
		if(initialised)
		{
			UpdateStoreItemsInternal();
		}
	}
	
	public void OnStoreDataLoaded()
	{
		if(initialised)
		{
			UpdateStoreItems();
		}
	}
	
	void Awake()
	{
		uiManager = UIMenuManager.GetInstance();
		
		destroyMenuOnDeactivate = testMenuDestroy;
		// Destroying on deactivate turns on the loading screen, so a freed menu is rebuilt behind
		// the loading menu on its next load.
		showLoadingScreen = destroyMenuOnDeactivate || testLoadingScreen;
		
		// These static events are unsubscribed in OnDestroy, so a destroyed menu is not called
		// back.
		Store.onStoreDataLoaded += OnStoreDataLoaded;
		Store.onVendorStoreItemDataReceived += OnVendorStoreItemDataReceived;
	}
	
	void OnDestroy()
	{
		Store.onStoreDataLoaded -= OnStoreDataLoaded;
		Store.onVendorStoreItemDataReceived -= OnVendorStoreItemDataReceived;
	}

	public void DeactivateMenu()
	{
		if(destroyMenuOnDeactivate)
		{
			FreeMenu();
		}
	}
	
	public void FreeMenu()
	{
		// Stops every coroutine on the shared UIMenuManager, including a build or icon load still
		// running.
		uiManager.StopAllCoroutines();
		
		initialised = false;
		
		for(int i=0; i<storeItemsList.Count; i++)
		{
			storeItemsList[i].transform.parent = null;
			DestroyImmediate( storeItemsList[i].gameObject );
		}
		
		// storeItems keeps its array, but with initialised false the next Initialise reads it
		// again from Store.
		storeItemsList.Clear();
	}
}
