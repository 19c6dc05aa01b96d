using System.Linq;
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

	// A refunded Google Play purchase is reported to Upsight with the refund's state.
	[Fact]
	public void RefundedPurchaseIsReportedToUpsight()
	{
		StoreItem item = StartStore(Platform.GooglePlay, StoreItem.PurchaseType.OnceOff);
		UpsightHelper.TrackPurchaseMade(new GooglePurchase { productId = "mmnoads", purchaseState = GooglePurchase.GooglePurchaseState.Refunded }, item);
		Assert.Equal(2, Upsight.RecordedPurchases.Single().resolution);
	}

	// A store menu row as its prefab holds it (texts, icons and UI element).
	private static StoreMenuItem RowPrefab()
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
		return row;
	}

	// A row made and set to its item as the store menu does.
	private static StoreMenuItem Row(StoreItem item)
	{
		StoreMenuItem row = RowPrefab();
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

	// An unowned weapon's row shows its price in the can't-afford material while the coins fall short of it.
	[Fact]
	public void RowShowsAPriceAboveTheCoinsAsUnaffordable()
	{
		StoreItem rifle = null;
		World.Start(() =>
		{
			store = null;
			rifle = Item("rifle", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons);
			rifle.cost = rifle.costPaidVersion = 500;
		});
		StoreMenuItem row = Row(rifle);
		row.canAffordMaterial = new Material();
		row.cantAffordMaterial = new Material();
		row.UpdateStoreItem(499);
		Assert.Same(row.cantAffordMaterial, row.costText.renderer.sharedMaterial);
		row.UpdateStoreItem(500);
		Assert.Same(row.canAffordMaterial, row.costText.renderer.sharedMaterial);
	}

	// A store menu opened before the store is there builds its rows once the store's product data comes in.
	[Fact]
	public void StoreMenuOpenedBeforeTheStoreBuildsItsRowsWithTheStoresData()
	{
		StoreMenu menu = null;
		World.Start(() =>
		{
			Platforms.platform = Platform.GooglePlay;
			UIMenuManager menus = World.Add<UIMenuManager>("Menus");
			menus.menus = new UIMenu[0];
			menus.menusPrefabs = new GameObject[0];
			menu = World.Add<StoreMenu>("Store Menu");
			menu.displayCategory = StoreItem.Category.All;
			menu.storeMenuItem = RowPrefab().gameObject;
			menu.scroller = World.Add<UIDragScroll>("List");
			menu.scroller.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			menu.storeItemParent = menu.scroller.transform;
			menu.coinsDisplay = World.Add<TextMesh>("Coins");
		});
		menu.UpdateStoreItems();
		store = null;
		Item("noads", StoreItem.CurrencyType.RealWorld, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Supplies);
		World.Run(0.5f);
		Assert.Single(menu.scroller.GetComponentsInChildren<StoreMenuItem>(true));
		Assert.False(World.ErrorLogged());
	}

	// SPIN AGAIN, with the coins for it, takes its price and spins the roulette once more, and the new
	// spin pays its prize.
	[Fact]
	public void SpinAgainWithEnoughCoinsSpinsAndPaysAPrize()
	{
		RewardRoulette roulette = null;
		StoreItem pistol = null;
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
			// The coins and a weapon the player owns already, which leaves itself out: the roulette lands on the
			// coins spin after spin.
			pistol = Item("pistol", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons);
			FreeStoreItem weapon = World.Add<FreeStoreItem>("Pistol");
			weapon.storeItemID = "pistol";
			foreach (PromotionReward prize in new PromotionReward[] { World.Add<FreeCoins>("500 Coins"), weapon })
			{
				prize.transform.parent = roulette.transform;
				PromotionRewardDefinition definition = prize.gameObject.AddComponent<PromotionRewardDefinition>();
				definition.reward = prize;
				definition.rewardCount = 1;
			}
		});
		pistol.SetQuantity(1);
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

	// The next-affordable-gun display picks evenly among the unowned weapons the coins cover.
	[Fact]
	public void NextAffordableGunIsPickedEvenly()
	{
		NextAfordableGunDisplay display = null;
		World.Start(() =>
		{
			store = null;
			World.Add<Wallet>("Wallet");
			Item("pistol", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons).cost = 100;
			Item("rifle", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons).cost = 200;
			display = World.Add<NextAfordableGunDisplay>("Next Gun");
			display.priceText = World.Add<TextMesh>("Price");
			display.itemIcon = Icon();
		});
		Wallet.AddCoins(200, false);
		Random.seed = 1;
		int pistols = 0;
		for (int i = 0; i < 300; i++)
		{
			display.enabled = false;
			display.enabled = true;
			pistols += display.priceText.text == "r100" ? 1 : 0;
		}
		Assert.InRange(pistols, 120, 180);
	}

	// A real-money coin pack completed by Google Play billing adds its coins; a coin pickup then pays its
	// value, and twice its value once the coin mint has been bought.
	[Fact]
	public void PurchasedCoinPackAddsItsCoinsAndTheCoinMintDoublesPickups()
	{
		World.Start(() =>
		{
			store = null;
			Platforms.platform = Platform.GooglePlay;
			World.Add<Wallet>("Wallet").audioSource = World.Add<AudioSource>("Coin Sound");
			StoreItem pack = Item("coins_1000", StoreItem.CurrencyType.RealWorld, StoreItem.PurchaseType.Consumable, StoreItem.Category.Coins);
			pack.gameObject.AddComponent<PurchaseCoins>().coinNumber = 1000;
			Item("coin_mint", StoreItem.CurrencyType.RealWorld, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Supplies).gameObject.AddComponent<PurchaseCoinMint>();
		});
		World.Run(0.5f);
		GoogleIAB.CompletePurchaseForTest("mmcoins_1000");
		World.Run(0.5f);
		Assert.Equal(1000, Wallet.GetCoins());
		Wallet.AddCoinWithMint(10);
		Assert.Equal(1010, Wallet.GetCoins());

		GoogleIAB.CompletePurchaseForTest("mmcoin_mint");
		World.Run(0.5f);
		Wallet.AddCoinWithMint(10);
		Assert.Equal(1030, Wallet.GetCoins());
		Assert.False(World.ErrorLogged());
	}

	// A single coin picked up during the coin mint's trial pays double and plays the single-coin sound.
	[Fact]
	public void CoinPickupOnTheCoinMintTrialPlaysTheSingleCoinSound()
	{
		Wallet wallet = null;
		StoreItem mint = null;
		World.Start(() =>
		{
			store = null;
			wallet = World.Add<Wallet>("Wallet");
			wallet.audioSource = World.Add<AudioSource>("Coin Sound");
			wallet.coinSound = new AudioClip();
			wallet.coinsSound = new AudioClip();
			mint = Item("coin_mint", StoreItem.CurrencyType.RealWorld, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Supplies);
			World.Add<NotificationManager>("Notifications").enabled = false;
		});
		mint.StartTrial();
		Wallet.AddCoinWithMint(1);
		Assert.Equal(2, Wallet.GetCoins());
		Assert.Same(wallet.coinSound, wallet.audioSource.clip);
	}

	// The wallet's spent and set events pass the balance, as its event after a load does.
	[Fact]
	public void WalletEventsPassTheBalance()
	{
		World.Start(() => World.Add<Wallet>("Wallet"));
		int spent = 0, set = 0;
		Wallet.onCoinsSpent += coins => spent = coins;
		Wallet.onCoinsSet += coins => set = coins;
		Wallet.AddCoins(500, false);
		Wallet.SpendCoins(200);
		Assert.Equal(300, spent);
		Wallet.SetCoins(400);
		Assert.Equal(200, set);
	}

	// A text box of a notification pop-up, as wide as the given number of characters of its font.
	private static TextMesh Text(string name, float characters)
	{
		MeshRenderer box = World.Add<MeshRenderer>(name);
		box.bounds = new Bounds(Vector3.zero, new Vector3(characters, 1.0f, 0.0f));
		TextMesh text = box.gameObject.AddComponent<TextMesh>();
		text.font = new Font();
		return text;
	}

	// A notification pop-up with its two-second clip, as its prefab holds it.
	private static T Popup<T>(string name) where T : Component
	{
		T popup = World.Add<T>(name);
		popup.gameObject.AddComponent<Animation>().clip = new AnimationClip { name = name, length = 2.0f };
		return popup;
	}

	// A pop-up's icon, with the material its texture is set on.
	private static Renderer Icon()
	{
		MeshRenderer icon = World.Add<MeshRenderer>("Icon");
		icon.sharedMaterial = new Material();
		return icon;
	}

	// Three minutes into play, with five levels completed and a rewarded video at hand, a mission start offers
	// the trial of an unowned item; watching the video starts it for its two missions, and once the second has
	// ended the trial is over and the store notification shows the trial-ended text.
	[Fact]
	public void WatchedTrialOfferLastsItsMissionsThenShowsTrialEnded()
	{
		StoreItem shotgun = null;
		StoreItemAdWatchNotificationUI offer = null;
		StoreItemNotificationUI notice = null;
		StoreNotificationManager offers = null;
		World.Start(() =>
		{
			SettingsTests.Ads();
			PersistantLevelDataManager levels = World.Add<PersistantLevelDataManager>("Levels");
			levels.tag = "SceneTransferData";
			levels.chapterUnlockStoreItemIDs = new string[0];
			levels.gameObject.AddComponent<GameModeManager>().modeSettings = new GameModeSettings[0];
			for (int i = 0; i < 5; i++)
			{
				LevelData level = World.Add<LevelData>("Level" + i);
				level.levelID = "level" + i;
				level.transform.parent = levels.transform;
			}
			store = null;
			shotgun = Item("shotgun", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons);
			shotgun.cost = shotgun.costPaidVersion = 5000;
			shotgun.canBeTrialed = true;
			shotgun.trialMissionCount = 2;
			shotgun.trialDescription = "Watch a video: try it for [INSERT]!";
			shotgun.trialStartedDescription = "Yours for [INSERT].";
			shotgun.trialEndedDescription = "Your trial has ended.";

			NotificationManager notifications = World.Add<NotificationManager>("Notifications");
			notifications.noNitificationMenus = new UIMenu[0];
			notifications.achievementNotification = Popup<InGameAchievementNotificationUI>("Achievement Popup");
			notifications.achievementNotification.animationNode = notifications.achievementNotification.animation;
			notifications.miniGoalNotification = Popup<InGameMiniGoalNotificationUI>("Mini Goal Popup");
			notifications.miniGoalNotification.animationNode = notifications.miniGoalNotification.animation;
			notice = notifications.storeItemNotification = Popup<StoreItemNotificationUI>("Store Popup");
			notice.animationNode = notice.animation;
			notice.menuMapDef = new StoreItemNotificationUI.CategoryMenuMap[0];
			notice.descriptionsText = new StoreItemNotificationUI.CategoryDescriptionText[0];
			notice.uiTitle = Text("Title", 40.0f);
			notice.uiCoinPrice = Text("Coin Price", 10.0f);
			notice.uiRealPrice = Text("Price", 10.0f);
			notice.uiIcon = Icon();
			notice.description = Text("Description", 40.0f);
			offer = notifications.storeItemAdWatchNotification = Popup<StoreItemAdWatchNotificationUI>("Ad Popup");
			offer.animationNode = offer.animation;
			offer.element = offer.gameObject.AddComponent<UIElement>();
			offer.uiTitle = Text("Title", 40.0f);
			offer.uiIcon = Icon();
			offer.description = Text("Description", 40.0f);
			offers = World.Add<StoreNotificationManager>("Store Notifications");
			offers.notificationManager = notifications;
			offers.notificationMenus = new UIMenu[0];
		});
		for (int i = 0; i < 5; i++)
		{
			PersistantLevelDataManager.GetInstance().SetHighscore(i, 1000, GameModes.Story);
		}
		FyberManager.RequestRewardedVideoAd();
		World.Run(180.0f);
		MissionEvents.OnMissionStart();
		World.Run(0.1f);
		Assert.True(offer.gameObject.activeSelf);
		Assert.Equal("Watch a video: try it for 2 missions!", offer.description.text);

		offer.Pressed();
		World.Run(3.0f);
		Assert.True(shotgun.OnTrial());
		Assert.Equal("Yours for 2 missions.", notice.description.text);

		MissionEvents.OnMissionComplete();
		World.Run(3.0f);
		Assert.True(shotgun.OnTrial());
		MissionEvents.OnMissionFailed();
		World.Run(0.5f);
		Assert.False(shotgun.OnTrial());
		Assert.True(notice.gameObject.activeSelf);
		Assert.Equal("Your trial has ended.", notice.description.text);
		Assert.False(World.ErrorLogged());

		// Once destroyed, the manager and the item are off the mission events.
		Object.Destroy(offers.gameObject);
		Object.Destroy(shotgun.gameObject);
		World.Run(0.1f);
		Assert.Null(MissionEvents.onMissionStart);
		Assert.Null(MissionEvents.onMissionComplete);
		Assert.Null(MissionEvents.onMissionEnd);
	}
}
