using System.Linq;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class LevelTests
{
	private static T Child<T>(Component parent, string name) where T : Component
	{
		T child = World.Add<T>(name);
		child.transform.parent = parent.transform;
		return child;
	}

	private static UIMenu Menu(Component parent, string name)
	{
		UIMenu menu = Child<UIMenu>(parent, name);
		menu.transitions = new UIMenu.UIMenuTransition[0];
		return menu;
	}

	// The boot scene: the initialisation controller spawns the levels' data and the UI, kept across loads.
	private static void Boot()
	{
		Engine.ExecutionOrder[typeof(InputManager)] = -300;
		Engine.ExecutionOrder[typeof(UIElement)] = -100;
		InitialisationController init = World.Add<InitialisationController>("Init");
		init.initialisationOrder = new[] { Spawn(init, LevelsPrefab()), Spawn(init, UIPrefab()) };
	}

	internal static InitialisationParameters Spawn(Component init, GameObject prefab)
	{
		InitialisationParameters parameters = Child<InitialisationParameters>(init, "Spawn " + prefab.name);
		parameters.prefab = prefab;
		return parameters;
	}

	// Scene 1 the base camp's briefing, scenes 2 and 3 the story levels "Jungle" and "River" (the first level,
	// always unlocked, and the next), with medals beaten above 1000, 5000 and 20000 points.
	internal static GameObject LevelsPrefab()
	{
		GameObject levels = Engine.Prefab("LevelData");
		levels.tag = "SceneTransferData";
		GameModeManager modes = levels.AddComponent<GameModeManager>();
		modes.gameMode = GameModes.Story;
		modes.modeSettings = new GameModeSettings[GameModeManager.GameModesCount];
		for (int i = 0; i < modes.modeSettings.Length; i++)
		{
			modes.modeSettings[i] = new GameModeSettings { mode = (GameModes)i, displayName = ((GameModes)i).ToString() };
		}
		PersistantLevelDataManager manager = levels.AddComponent<PersistantLevelDataManager>();
		manager.chapterUnlockStoreItemIDs = new string[0];
		levels.AddComponent<LeaderboardManager>().levelData = manager;
		string[] names = { "Boot", "BaseCamp", "Jungle", "River" };
		for (int i = 0; i < names.Length; i++)
		{
			LevelData level = Child<LevelData>(levels.transform, "Level" + i.ToString("00"));
			level.levelID = level.name;
			level.displayName = names[i];
			level.isBriefing = i < 2;
			level.medalAwardValues = new[] { 1000, 5000, 20000 };
		}
		return levels;
	}

	// The UI: input, real time, the UI camera, the menus (the level select with a launcher for each level, and
	// the base camp menu), mission control and the info message that slides on in a second.
	private static GameObject UIPrefab()
	{
		GameObject ui = Engine.Prefab("UI");
		ui.tag = "UI";
		ui.AddComponent<InputManager>().inputType = InputManager.InputType.TouchInput;
		ui.AddComponent<DeltaRealtime>();
		Camera uiCamera = Child<Camera>(ui.transform, "UI Camera");
		uiCamera.tag = Constants.Tags.UICamera;
		uiCamera.orthographic = true;
		uiCamera.transform.localPosition = new Vector3(0, 0, -10);
		UIMenuManager menus = ui.AddComponent<UIMenuManager>();
		menus.menuTransform = ui.transform;
		menus.menusPrefabs = new GameObject[0];
		menus.hideAllOnStart = true;
		UIMenu levelSelect = menus.defaultMenu = Menu(ui.transform, "LevelSelect");
		menus.menus = new[] { levelSelect, Menu(ui.transform, "BaseCamp") };
		for (int level = 2; level <= 3; level++)
		{
			LevelLauncher launcher = Child<LevelLauncher>(levelSelect, "Level " + level);
			launcher.levelIndex = level;
			UIButton button = UITests.Button(launcher.transform, launcher.gameObject, "LaunchLevel");
			button.transform.localPosition = new Vector3(level == 2 ? -2 : 2, 0, 0);
			launcher.uiElement = button.GetComponent<UIElement>();
			launcher.lockedUIElement = Child<UIElement>(launcher, "Locked");
		}
		MissionControl mission = ui.AddComponent<MissionControl>();
		ui.AddComponent<EndScreenSceneTransition>();
		mission.uiManager = menus;
		mission.baseCampMenu = menus.menus[1];
		InfoMessage info = mission.infoMessage = Child<InfoMessage>(ui.transform, "Info Message");
		info.messageText = Child<TextMesh>(info, "Message");
		info.titleText = Child<TextMesh>(info, "Title");
		info.subHeadingText = Child<TextMesh>(info, "Sub Heading");
		info.headingText = Child<TextMesh>(info, "Heading");
		SlideOnOff slide = info.gameObject.AddComponent<SlideOnOff>();
		slide.slideOn = new AnimationClip { name = "InfoOn", length = 1.0f, wrapMode = WrapMode.ClampForever };
		info.gameObject.AddComponent<Animation>().AddClip(slide.slideOn, slide.slideOn.name);
		return ui;
	}

	// Each further scene has its own initialisation controller, which hands the post-load call to the first one.
	private static void Scenes()
	{
		string[] names = { "BaseCamp", "Jungle", "River" };
		for (int i = 0; i < names.Length; i++)
		{
			Engine.AddScene(i + 1, names[i], () => World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0]);
		}
	}

	// On the level select, a tap on the locked level loads nothing; a tap on the unlocked one shows its name in
	// the info message while it slides on, then loads it. From there mission control loads the next level, and
	// the way back loads the base camp with its menu on top. A launcher, or a chapter, whose first level would be
	// the scene past the last loads scene 0 instead.
	[Fact]
	public void LaunchedLevelLoadsAfterItsInfoAndMissionControlMovesOn()
	{
		World.Start(Boot);
		Scenes();
		UITests.Tap(UITests.At(2, 0));
		World.Run(2.0f);
		Assert.Equal(0, Application.loadedLevel);

		UITests.Tap(UITests.At(-2, 0));
		World.Run(0.5f);
		Assert.Equal("Jungle", InfoMessage.GetInstance().titleText.text);
		Assert.Equal(0, Application.loadedLevel);
		World.Run(1.0f);
		Assert.Equal("Jungle", Application.loadedLevelName);

		MissionControl.GetInstance().LaunchNextLevel(false);
		World.Run(1.5f);
		Assert.Equal("River", Application.loadedLevelName);
		MissionControl.GetInstance().ReturnToBaseCamp();
		World.Run(0.1f);
		Assert.Equal("BaseCamp", Application.loadedLevelName);
		Assert.Equal("BaseCamp", UIMenuManager.GetInstance().GetCurrentMenu()?.name);

		LevelLauncher launcher = UIMenuManager.GetInstance().GetMenu("LevelSelect").GetComponentsInChildren<LevelLauncher>(true)[0];
		launcher.levelIndex = Application.levelCount;
		launcher.LaunchLevel();
		World.Run(0.5f);
		Assert.Equal(0, Application.loadedLevel);
		MissionControl.GetInstance().ReturnToBaseCamp();
		World.Run(0.1f);
		PersistantLevelDataManager.GetInstance().chapterLevelCount = 2;
		launcher.LaunchLevelByChapter(1);
		World.Run(0.5f);
		Assert.Equal(0, Application.loadedLevel);
	}

	// Without the level data, mission control still loads the next level and the base camp.
	[Fact]
	public void MissionControlLoadsWithoutLevelData()
	{
		World.Start(() =>
		{
			GameObject ui = World.Add<DeltaRealtime>("UI").gameObject;
			ui.AddComponent<MissionControl>();
			Object.DontDestroyOnLoad(ui);
		});
		Scenes();
		MissionControl.GetInstance().LaunchNextLevel(false);
		World.Run(0.1f);
		MissionControl.GetInstance().LaunchNextLevel(false);
		World.Run(0.1f);
		Assert.Equal("Jungle", Application.loadedLevelName);
		MissionControl.GetInstance().ReturnToBaseCamp();
		World.Run(0.1f);
		Assert.Equal("BaseCamp", Application.loadedLevelName);
		Assert.False(World.ErrorLogged());
	}

	// The end of a level: its score counter, the tally screen with its medals and the bonus coins it pays for each
	// 10000 points, and the managers it reports to.
	private static ScoreTally Tally(out StatCounter points)
	{
		World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0];
		World.Add<InGameAchievementManager>("Achievements");
		World.Add<Wallet>("Wallet");
		Child<StoreItem>(World.Add<Store>("Store"), "Coin Mint").storeItemID = "coin_mint";
		ScoreCounter counter = World.Add<ScoreCounter>("Score Counter");
		counter.tag = "ScoreCounter";
		points = counter.scoreCounter = Child<StatCounter>(counter, "Score");
		counter.accuracyCounter = Child<StatCounter>(counter, "Accuracy");
		ScoreTally tally = World.Add<ScoreTally>("Score Tally");
		tally.totalScoreGUI = Child<TextMesh>(tally, "Total").gameObject.AddComponent<FastDigits>();
		tally.highscoreGUI = Child<TextMesh>(tally, "Highscore");
		tally.aggregateScoreGUI = Child<TextMesh>(tally, "Chapter Score");
		tally.enableElements = new UIElement[0];
		MedalDisplay medals = tally.medalDisplay = Child<MedalDisplay>(tally, "Medals");
		medals.progressBar = medals.transform;
		medals.medalSlots = new[] { new GameObject("Slot"), new GameObject("Slot"), new GameObject("Slot") };
		medals.medals = new[] { new GameObject("Medal"), new GameObject("Medal"), new GameObject("Medal") };
		GameObject bonus = tally.mayhemCoinsBonus = Engine.Prefab("Bonus Coins");
		bonus.AddComponent<AudioSource>();
		BonusCoinsRewardCallout callout = bonus.AddComponent<BonusCoinsRewardCallout>();
		callout.coinsText = bonus.AddComponent<TextMesh>();
		callout.coinsEffect = Engine.Prefab("Coins");
		tally.mayhenCoinBonusSpawn = tally.mayhenCoinsSpawn = tally.transform;
		return tally;
	}

	// At the end of the first level a score past its medal thresholds is saved as its highscore (a tap hurries the
	// count to it), earns its three medals and 20 bonus coins, and unlocks the next level; a lower score on a later
	// play leaves the highscore.
	[Fact]
	public void TallySavesTheHighscoreWithItsMedalsAndCoinsAndUnlocksTheNextLevel()
	{
		ScoreTally tally = null;
		StatCounter points = null;
		World.Start(Boot);
		Scenes();
		Engine.AddScene(2, "Jungle", () => tally = Tally(out points));
		Application.LoadLevel(2);
		World.Run(0.1f);
		PersistantLevelDataManager levels = PersistantLevelDataManager.GetInstance();
		Assert.False(levels.LevelUnlocked(3));
		points.SetCount(25000);
		tally.TallyScore();
		UITests.Tap(UITests.At(0, 3));
		World.Run(0.8f);
		Assert.Equal("25000", tally.highscoreGUI.text);
		World.Run(4.2f);
		Assert.Equal(25000, levels.GetHighscore(2, GameModes.Story));
		Assert.True(tally.medalDisplay.medals.All(medal => medal.activeSelf));
		Assert.Equal(20, Wallet.GetCoins());
		Assert.True(levels.LevelUnlocked(3));

		Application.LoadLevel(2);
		World.Run(0.1f);
		points.SetCount(800);
		tally.TallyScore();
		World.Run(5.0f);
		Assert.Equal(25000, levels.GetHighscore(2, GameModes.Story));
		Assert.Equal("25000", tally.highscoreGUI.text);
	}

	// The player dies, and the game over shows the continue screen.
	private static void Die(Health player, UIMenuManager menus)
	{
		player.TakeDamage(player.maxHealth, false);
		menus.TransitionToMenu("Continue", UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		World.Run(1.0f);
	}

	// After the player dies, the game over shows the continue screen, whose countdown its menu starts: a player who
	// owns a continue is not offered the free revive, even when a video comes in, and CONTINUE uses it; with 500
	// coins CONTINUE buys a continue for 300 and the player is alive again; with the 200 left it offers to get
	// more coins, and when the counter runs out the mission fails.
	[Fact]
	public void ContinueRevivesThePlayerOnlyWithTheCoinsForIt()
	{
		UIMenuManager menus = null;
		TextMesh popupText = null;
		ContinueScreen screen = null;
		Health player = null;
		StoreItem continues = null;
		World.Start(() =>
		{
			UIMenu popup = SettingsTests.Ads().menus[1];
			popupText = popup.GetComponent<GenericPopup>().info = Child<TextMesh>(popup, "Info");
			popupText.font = new Font { characterWidth = 0.1f };
			World.Add<Wallet>("Wallet");
			continues = Child<StoreItem>(World.Add<Store>("Store"), "Continue");
			continues.storeItemID = "continues_1";
			continues.purchaseType = StoreItem.PurchaseType.Consumable;
			continues.cost = continues.costPaidVersion = 300;
			GameModeManager modes = World.Add<GameModeManager>("Modes");
			modes.gameMode = GameModes.Story;
			modes.modeSettings = new[] { new GameModeSettings(), new GameModeSettings { tallyScreenType = GameModeSettings.TallyScreenType.Medal } };
			player = World.Add<Health>("Player");
			player.tag = "Player";
			player.gameObject.AddComponent<PlayerMovement>();
			menus = World.Add<UIMenuManager>("Menus");
			menus.menusPrefabs = new GameObject[0];
			menus.hideAllOnStart = true;
			menus.menus = new[] { Menu(menus, "HUD"), Menu(menus, "Continue"), Menu(menus, "MissionFailed") };
			menus.defaultMenu = menus.menus[0];
			screen = menus.menus[1].gameObject.AddComponent<ContinueScreen>();
			screen.gameObject.AddComponent<AudioSource>();
			screen.counterAnimation = screen.gameObject.AddComponent<Animation>();
			screen.counterText = Child<MeshRenderer>(screen, "Counter").gameObject.AddComponent<TextMesh>();
			screen.continuesDisplayText = Child<TextMesh>(screen, "Continues");
			screen.continueButtonText = Child<TextMesh>(screen, "Continue Button Text");
			screen.freeReviveButton = Child<UIElement>(screen, "Free Revive");
			screen.continueMenu = menus.menus[1];
			screen.hud = menus.menus[0];
			screen.missionFailedScreen = menus.menus[2];
			InvokerComponent reset = screen.continueMenu.OnActivate = screen.gameObject.AddComponent<InvokerComponent>();
			reset.invoker.calls = new[] { new Invoker.Call { target = screen.gameObject, methodName = "ResetScreen" } };
		});
		continues.SetQuantity(1);
		Die(player, menus);
		FyberManager.RequestRewardedVideoAd();
		World.Run(0.1f);
		Assert.Equal(UIElement.UIElementState.Disabled, screen.freeReviveButton.State);
		screen.ContinuePressed();
		World.Run(0.1f);

		Wallet.AddCoins(500, false);
		Die(player, menus);
		screen.ContinuePressed();
		Assert.Equal(200, Wallet.GetCoins());
		Assert.True(player.Alive());
		Assert.Equal("HUD", menus.GetCurrentMenu().name);

		World.Run(0.1f);
		Die(player, menus);
		screen.ContinuePressed();
		Assert.Equal("Get more from the armory.", popupText.text);
		Assert.False(player.Alive());
		World.Run(8.0f);
		Assert.Equal("Continue", menus.GetCurrentMenu().name);
		World.Run(1.5f);
		Assert.Equal("MissionFailed", menus.GetCurrentMenu().name);
		Assert.False(World.ErrorLogged());
	}
}
