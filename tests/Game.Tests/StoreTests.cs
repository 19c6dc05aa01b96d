using Prime31;
using UnityStandIn;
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
		item.prerequisites = new StoreItem[0];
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

	// A store menu row as its prefab holds it (texts, icons and UI element), made and set to its item as
	// the store menu does.
	private static StoreMenuItem Row(StoreItem item)
	{
		StoreMenuItem row = World.Add<UIElement>("Row").gameObject.AddComponent<StoreMenuItem>();
		row.uiElement = row.GetComponent<UIElement>();
		row.positionNode = row.transform;
		row.icon = World.Add<MeshRenderer>("Icon");
		row.icon.sharedMaterial = new Material();
		row.purchasedIcon = World.Add<MeshRenderer>("Purchased");
		TextMesh[] texts = new TextMesh[7];
		for (int i = 0; i < texts.Length; i++)
		{
			texts[i] = World.Add<MeshRenderer>("Text").gameObject.AddComponent<TextMesh>();
			texts[i].font = new Font();
		}
		row.heading = texts[0];
		row.description = texts[1];
		row.costText = texts[2];
		row.appStoreCostText = texts[3];
		row.confirmationText = texts[4];
		row.alternatePurchaseText = texts[5];
		row.quantityDisplay = texts[6];
		World.Run(World.Frame);
		row.Initialise(null, item, Vector3.zero);
		return row;
	}

	// Tapping an owned weapon's store row equips it and dequips the weapon it replaces, not the clothes;
	// the row then shows it equipped, and the next store save keeps the choice.
	[Fact]
	public void TappingAnOwnedWeaponsRowEquipsItInPlaceOfTheOneItReplaces()
	{
		StoreItem pistol = null, rifle = null, vest = null;
		System.Action build = () =>
		{
			store = null;
			World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0];
			pistol = Item("pistol", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.Owned, StoreItem.Category.Weapons);
			rifle = Item("rifle", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.Owned, StoreItem.Category.Weapons);
			vest = Item("vest", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.Owned, StoreItem.Category.Clothes);
			pistol.gameObject.AddComponent<Equipment>().equipped = true;
			rifle.gameObject.AddComponent<Equipment>();
			vest.gameObject.AddComponent<Equipment>().equipped = true;
		};
		string saves = World.Start(build);
		StoreMenuItem row = Row(rifle);

		row.Pressed();
		row.UpdateStoreItem(0);
		Assert.True(rifle.IsEquipped());
		Assert.False(pistol.IsEquipped());
		Assert.True(vest.IsEquipped());
		Assert.Equal("EQUIPPED", row.costText.text);

		SaveGameManager.Trigger(SaveGameManager.onSaveStoreEvent);
		World.Start(build, saves);
		Assert.True(rifle.IsEquipped());
		Assert.False(pistol.IsEquipped());
		Assert.False(World.ErrorLogged());
	}

	// SPIN AGAIN, with the coins for it, takes its price and spins the roulette once more, and the new
	// spin pays its prize.
	[Fact]
	public void SpinAgainWithEnoughCoinsSpinsAndPaysAPrize()
	{
		RewardRoulette roulette = null;
		World.Start(() =>
		{
			World.Add<InputManager>("Input").inputType = InputManager.InputType.TouchInput;
			World.Add<DeltaRealtime>("Realtime");
			UIMenuManager popups = World.Add<UIMenuManager>("Popups");
			popups.mainUIMenuManager = false;
			popups.menus = new UIMenu[0];
			popups.menusPrefabs = new GameObject[0];
			popups.gameObject.AddComponent<UIPopupMananger>();
			World.Add<Wallet>("Wallet").audioSource = World.Add<AudioSource>("Coin Sound");
			store = null;
			StoreItem spinAgain = Item("spin_again", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.Consumable, StoreItem.Category.Supplies);
			spinAgain.cost = spinAgain.costPaidVersion = 700;
			Animation animation = World.Add<Animation>("Roulette");
			animation.gameObject.AddComponent<AudioSource>();
			roulette = animation.gameObject.AddComponent<RewardRoulette>();
			roulette.spinAnimation = new AnimationClip { name = "Spin", length = 1.0f };
			roulette.rewardAnimation = new AnimationClip { name = "Reward", length = 1.0f };
			animation.AddClip(roulette.spinAnimation, "Spin");
			animation.AddClip(roulette.rewardAnimation, "Reward");
			roulette.slideOnOff = animation.gameObject.AddComponent<SlideOnOff>();
			roulette.slideOnOff.slideOn = new AnimationClip { name = "SlideOn", length = 0.5f, wrapMode = WrapMode.ClampForever };
			roulette.slideOnOff.automaticSlideOff = false;
			animation.AddClip(roulette.slideOnOff.slideOn, "SlideOn");
			roulette.emitOnce = World.Add<SharedParticleEmitter>("Sparks");
			roulette.emitOnce.particleEffect = Engine.Prefab("Sparkle");
			roulette.icon = World.Add<MeshRenderer>("Icon");
			roulette.icon.sharedMaterial = new Material();
			roulette.rewardText = World.Add<MeshRenderer>("Reward Text").gameObject.AddComponent<TextMesh>();
			roulette.spinAgainText = World.Add<TextMesh>("Spin Again Text");
			roulette.adWatch = World.Add<UIElement>("Watch Ad");
			roulette.spinAgainButton = World.Add<UIElement>("Spin Again");
			roulette.doneButton = World.Add<UIElement>("Done");
			// Two prizes, as the roulette never lands on the same one twice in a row.
			for (int i = 0; i < 2; i++)
			{
				FreeCoins prize = World.Add<FreeCoins>("500 Coins");
				prize.transform.parent = roulette.transform;
				PromotionRewardDefinition definition = prize.gameObject.AddComponent<PromotionRewardDefinition>();
				definition.reward = prize;
				definition.rewardCount = 1;
			}
		});
		Wallet.AddCoins(1100, false);
		roulette.StartCoroutine(roulette.StartRoulette());
		World.Run(8.0f);
		Assert.Equal(1600, Wallet.GetCoins());

		roulette.SpinAgainPressed();
		Assert.Equal(900, Wallet.GetCoins());
		World.Run(8.0f);
		Assert.Equal(1400, Wallet.GetCoins());
		Assert.False(World.ErrorLogged());
	}
}
