using Prime31;
using UnityEngine;
using Xunit;

public class StoreTests
{
	private static Store store;

	// The store as its prefab holds it: a Store with a sound source and its items as children.
	private static StoreItem Item(string id, StoreItem.CurrencyType currency, StoreItem.PurchaseType purchase, StoreItem.Category category)
	{
		if (store == null)
		{
			store = World.Add<Store>("Store");
			store.gameObject.AddComponent<AudioSource>();
		}
		StoreItem item = World.Add<StoreItem>(id);
		item.transform.parent = store.transform;
		item.storeItemID = id;
		item.displayTitle = id;
		item.currencyType = currency;
		item.purchaseType = purchase;
		item.category = category;
		return item;
	}

	private static StoreItem StartStore(Platform platform, StoreItem.PurchaseType purchase)
	{
		StoreItem item = null;
		store = null;
		World.Start(() =>
		{
			Platforms.platform = platform;
			item = Item("noads", StoreItem.CurrencyType.RealWorld, purchase, StoreItem.Category.Supplies);
		});
		World.Run(0.5f);
		return item;
	}

	// The store makes the platform's billing vendor: Google Play and Amazon price the real-money items when the
	// store menu asks, other platforms get the offline stub; a purchase request leaves the item unowned.
	[Theory]
	[InlineData(Platform.GooglePlay, true)]
	[InlineData(Platform.Amazon, true)]
	[InlineData(Platform.iOS, false)]
	public void VendorForPlatformPricesItemsAndLeavesPurchasesUnpaid(Platform platform, bool priced)
	{
		StoreItem item = StartStore(platform, StoreItem.PurchaseType.OnceOff);
		Store.RequestOnlineProductInformationIfNeeded();
		World.Run(0.5f);
		Assert.Equal(priced, item.SaleItemValid);
		Assert.Equal(priced ? "$0.99" : string.Empty, item.GetStoreCostText());

		item.StartPurchase();
		World.Run(0.5f);
		Assert.False(item.GetOwned());
		Assert.False(Store.RealWorldPurchaseMade);
	}

	// Once a restore has been answered, each completed purchase counts as a real-world purchase again
	// instead of being taken as restored.
	[Fact]
	public void PurchasesAfterARestoreCountAgain()
	{
		StoreItem item = StartStore(Platform.GooglePlay, StoreItem.PurchaseType.Consumable);
		Store.RestoreCompletedTransactions();
		World.Run(0.5f);
		Assert.True(item.SaleItemValid);

		GoogleIAB.CompletePurchaseForTest("mmnoads");
		World.Run(0.5f);
		GoogleIAB.CompletePurchaseForTest("mmnoads");
		World.Run(0.5f);
		Assert.Equal(2, item.realWorldPurchaseCount);
		Assert.True(Store.RealWorldPurchaseMade);
	}

	// Equipping a store item equips it and dequips the item of its category that it replaces.
	[Fact]
	public void EquippingAnItemDequipsTheOneItReplaces()
	{
		StoreItem pistol = null, rifle = null, vest = null;
		store = null;
		World.Start(() =>
		{
			pistol = Item("pistol", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.Owned, StoreItem.Category.Weapons);
			rifle = Item("rifle", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons);
			vest = Item("vest", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Clothes);
			pistol.gameObject.AddComponent<Equipment>().equipped = true;
			rifle.gameObject.AddComponent<Equipment>();
			vest.gameObject.AddComponent<Equipment>().equipped = true;
		});

		rifle.SetEquipped(true);
		Assert.True(rifle.IsEquipped());
		Assert.False(pistol.IsEquipped());
		Assert.True(vest.IsEquipped());
		Assert.False(World.ErrorLogged());
	}
}
