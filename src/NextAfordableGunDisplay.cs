/*
 * Store widget that shows one weapon the player can buy next, with its icon and price, and starts
 * its purchase on click. UpdateDisplayItem picks a random affordable candidate, or else the
 * cheapest one still out of reach, and reruns on enable, after a completed purchase, and on wallet
 * changes when nothing is shown or the shown item is now owned.
 */
using UnityEngine;
using System.Collections.Generic;

public class NextAfordableGunDisplay : MonoBehaviour {
	public TextMesh priceText;
	public Renderer itemIcon;
	public UIMenu weaponsMenu;
	public UIMenu storeMainMenu;

	private StoreItem displayItem;
	private List<StoreItem> displayItems = new List<StoreItem>();

	void OnDisable() {
		Wallet.onCoinsAdded -= OnWalletChanged;
		Wallet.onCoinsSpent -= OnWalletChanged;
		Wallet.onCoinsSet -= OnWalletChanged;
	}

	void OnEnable() {
		Wallet.onCoinsAdded += OnWalletChanged;
		Wallet.onCoinsSpent += OnWalletChanged;
		Wallet.onCoinsSet += OnWalletChanged;
		UpdateDisplayItem();
	}

	void UpdateDisplayItem() {
		StoreItem[] storeItems = Store.GetStoreItems();
		int coins = Wallet.GetCoins();
		displayItem = null;
		displayItems.Clear();

		StoreItem expensiveItem = null;
		if (storeItems == null)
			return;

		// Candidates are unowned weapons whose prerequisites are met; expensiveItem tracks the
		// lowest cost among those above the coin count. Example: 100 coins and weapons at 80, 150
		// and 200 give candidates [80] and expensiveItem 150; with 50 coins the list is empty and
		// the 150 weapon is shown.
		for (int i = 0; i < storeItems.Length; ++i) {
			if (storeItems[i].category != StoreItem.Category.Weapons)
				continue;
			if (storeItems[i].GetOwned())
				continue;
			if (!storeItems[i].ArePrerequisitesMet())
				continue;
			if (storeItems[i].GetCost() <= coins)
				displayItems.Add(storeItems[i]);
			else if (expensiveItem == null || expensiveItem.GetCost() > storeItems[i].GetCost())
				expensiveItem = storeItems[i];
		}

		// Clothes are searched only when no weapon qualifies at all, affordable or not; their
		// prerequisites are not checked.
		if (expensiveItem == null && displayItems.Count == 0) {
			for (int i = 0; i < storeItems.Length; ++i) {
				if (storeItems[i].category != StoreItem.Category.Clothes)
					continue;
				if (storeItems[i].GetOwned())
					continue;
				if (storeItems[i].GetCost() <= coins)
					displayItems.Add(storeItems[i]);
				else if (expensiveItem == null || expensiveItem.GetCost() > storeItems[i].GetCost())
					expensiveItem = storeItems[i];
			}
		}

		if (displayItems.Count == 0) {
			// With nothing to offer, displayItem stays null, so a click does nothing and the next
			// wallet change tries again.
			if (expensiveItem == null) {
				gameObject.SetLayerRecursively(LayerMask.NameToLayer("Disabled"));
				return;
			}

			displayItems.Add(expensiveItem);
		}

		gameObject.SetLayerRecursively(LayerMask.NameToLayer("UI"));
		// Range(0, Count) excludes Count, so every item is picked equally often.
		displayItem = displayItems[Random.Range(0, displayItems.Count)];
		itemIcon.material.SetTexture("_MainTex", displayItem.Icon);
		priceText.text = "r" + displayItem.GetCost().ToString();
	}

	void OnWalletChanged(int coins) {
		if (displayItem == null || displayItem.GetOwned())
			UpdateDisplayItem();
	}

	public void OnClick() {
		if (displayItem != null) {
			bool purchased = displayItem.StartPurchase("notSet");
			if (purchased)
				UpdateDisplayItem();
		}
	}
}
