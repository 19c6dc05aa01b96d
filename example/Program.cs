/*
 * Fills the Engine's static layer and execution-order tables, then registers three scene builders
 * that create their objects when loaded. It steps frames until StartScreenShown is true, or at
 * most 1800 frames, and prints the game log and the final state. Each prefab builder returns a
 * tagged GameObject whose child objects hold its components. BootScene wraps each of these prefabs
 * in an InitialisationParameters child of the initialisation controller.
 */
using System;
using UnityEngine;
using UnityStandIn;

// The start: plays the engine's part. It registers the scenes a build would hold, creating in code the
// objects of each and setting their fields as the inspector would, then loads scene 0 and runs frames
// until the splash has handed over to the start screen. What runs is the game's scripts.
public static class Program
{
	/// <summary>
	/// One frame of game time. With the 30 * 60 cap in Main this gives 60 seconds, for example 1800
	/// frames of 1/30 s.
	/// </summary>
	private const float Frame = 1.0f / 30.0f;

	public static void Main()
	{
		// The project's layer settings.
		Engine.Layers[8] = Constants.Layers.Disabled;
		Engine.Layers[9] = Constants.Layers.CharlieTrigger;
		Engine.Layers[10] = Constants.Layers.Popups;
		// The project's Script Execution Order: the input first, then what marks it processed while the game is
		// paused or an ad shows, then the UI, then the other scripts.
		Engine.ExecutionOrder[typeof(InputManager)] = -300;
		Engine.ExecutionOrder[typeof(PauseGameControl)] = -200;
		Engine.ExecutionOrder[typeof(FyberInputBlocker)] = -200;
		Engine.ExecutionOrder[typeof(UpsightInputBlocker)] = -200;
		// UIElement's -100 puts it after the -300 input and the three -200 scripts, so it runs
		// later in each frame.
		Engine.ExecutionOrder[typeof(UIElement)] = -100;

		// Each builder is passed as a method group, so Main never calls BootScene, MenuScene or
		// LevelScene itself.
		Engine.AddScene(0, "Initialisation", BootScene);
		Engine.AddScene(1, "MainMenu", MenuScene);
		Engine.AddScene(2, "Level01", LevelScene);

		// The loop stops as soon as the start screen is up. If it never comes up, it stops at the
		// 1800-frame cap, and the report below still prints whatever state was reached.
		for (int frame = 0; frame < 30 * 60 && !StartScreenShown(); frame++)
		{
			Engine.Run(1, Frame);
		}

		Console.WriteLine("Game log (" + Engine.Log.Count + " lines):");
		foreach (string line in Engine.Log)
		{
			Console.WriteLine(line);
		}
		// GetCurrentMenu can give null when no menu is current; the print below then writes
		// "none".
		UIMenu top = UIMenuManager.GetInstance().GetCurrentMenu();
		// Time.time and frameCount show how far the loop actually got, for example 60.00 s and
		// 1800 frames if it hit the cap.
		Console.WriteLine("Loaded level: " + Application.loadedLevelName + ", after " + Time.time.ToString("0.00") + " s (" + Time.frameCount + " frames)");
		Console.WriteLine("Top menu: " + (top != null ? top.name : "none"));
		Console.WriteLine("Coins: " + Wallet.GetCoins());
		Console.WriteLine("Platform: " + Platforms.platform);
	}

	private static bool StartScreenShown()
	{
		UIMenuManager menus = UIMenuManager.GetInstance();
		// The checks run left to right, so the manager and the current menu are tested for null
		// before their fields are read. A StartScreen that is still transitioning does not count
		// yet.
		return menus != null && menus.GetCurrentMenu() != null && menus.GetCurrentMenu().name == "StartScreen" && !menus.Transitioning;
	}

	/// <summary>
	/// A null parent leaves the new object at the root. Each call makes a fresh GameObject and
	/// returns only the component of type T added to it.
	/// </summary>
	private static T Add<T>(string name, Transform parent) where T : Component
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	private static AnimationClip Clip(string name, float length)
	{
		// The clip carries only a name and a length, which is what the scripts here look up and
		// wait on.
		return new AnimationClip { name = name, length = length };
	}

	// Scene 0: the initialisation controller spawning the managers' prefabs, and the splash screen.
	private static void BootScene()
	{
		InitialisationController initialisation = Add<InitialisationController>("Initialisation", null);
		// One InitialisationParameters child per manager prefab, listed from UI first to Upsight
		// last.
		initialisation.initialisationOrder = new[]
		{
			Spawn(initialisation.transform, UIPrefab()),
			Spawn(initialisation.transform, AudioPrefab()),
			Spawn(initialisation.transform, StorePrefab()),
			Spawn(initialisation.transform, WalletPrefab()),
			Spawn(initialisation.transform, LevelDataPrefab()),
			Spawn(initialisation.transform, FyberPrefab()),
			Spawn(initialisation.transform, UpsightPrefab()),
		};

		SplashScreenControl splash = Add<SplashScreenControl>("Splash", null);
		splash.priraRiaSplashScreenAnimation = Clip("SplashOn", 2.0f);
		splash.lanriVikSplashScreenAnimation = Clip("SplashOnAlternative", 2.0f);
		splash.splashScreenOffAnimation = Clip("SplashOff", 1.0f);
		splash.lanriVikPlatforms = new[] { Platform.iOS };
		splash.animationComponent = splash.gameObject.AddComponent<Animation>();
		// Each clip is registered under its own name, so the splash can play it by that name.
		foreach (AnimationClip clip in new[] { splash.priraRiaSplashScreenAnimation, splash.lanriVikSplashScreenAnimation, splash.splashScreenOffAnimation })
		{
			splash.animationComponent.AddClip(clip, clip.name);
		}
		splash.audioComponent = splash.gameObject.AddComponent<AudioSource>();
		splash.audioComponent.clip = new AudioClip { name = "SplashJingle", length = 3.0f };
		splash.splashAudioListener = splash.gameObject.AddComponent<AudioListener>();
		splash.splashCamera = Add<Camera>("Splash Camera", splash.transform);
		splash.loadingAnimationComponent = Add<Animation>("Loading", splash.transform);
		splash.loadOff = Clip("LoadingOff", 0.5f);
		splash.loadingAnimationComponent.AddClip(splash.loadOff, splash.loadOff.name);
	}

	private static InitialisationParameters Spawn(Transform parent, GameObject prefab)
	{
		// The spawner is named after its prefab, for example "Spawn UI".
		InitialisationParameters parameters = Add<InitialisationParameters>("Spawn " + prefab.name, parent);
		parameters.prefab = prefab;
		return parameters;
	}

	// The menus, with the input and the UI camera they rest on.
	private static GameObject UIPrefab()
	{
		GameObject ui = Engine.Prefab("UI");
		ui.tag = "UI";
		ui.AddComponent<InputManager>();
		ui.AddComponent<DeltaRealtime>();
		Camera uiCamera = Add<Camera>("UI Camera", ui.transform);
		uiCamera.tag = Constants.Tags.UICamera;
		uiCamera.orthographic = true;
		uiCamera.transform.localPosition = new Vector3(0, 0, -10);
		UIMenuManager menus = ui.AddComponent<UIMenuManager>();
		menus.menuTransform = ui.transform;
		// No menu prefabs are given; both menus are built in place as children of the UI object
		// below.
		menus.menusPrefabs = new GameObject[0];
		menus.hideAllOnStart = true;
		// StartScreen, the second entry, is the menu that StartScreenShown waits for.
		menus.menus = new[] { Menu("StartScreenBlank", ui.transform), Menu("StartScreen", ui.transform) };
		return ui;
	}

	private static UIMenu Menu(string name, Transform parent)
	{
		UIMenu menu = Add<UIMenu>(name, parent);
		// The clips are named after the menu, for example "StartScreenOn" and "StartScreenOff",
		// each 0.5 s long.
		AnimationClip on = Clip(name + "On", 0.5f);
		AnimationClip off = Clip(name + "Off", 0.5f);
		Animation animation = menu.gameObject.AddComponent<Animation>();
		animation.AddClip(on, on.name);
		animation.AddClip(off, off.name);
		// Each menu has one Forward transition that pairs its On and Off clips.
		menu.transitions = new[] { new UIMenu.UIMenuTransition(UIMenuManager.TransitionType.Forward, new[] { on }, new[] { off }) };
		return menu;
	}

	// The audio controller, with the master volume and the music controller under it.
	private static GameObject AudioPrefab()
	{
		GameObject audio = Engine.Prefab("Audio");
		audio.tag = "Audio";
		audio.AddComponent<AudioControllerSingleton>();
		audio.AddComponent<AudioVolumeControl>();
		MMMusicController music = Add<MMMusicController>("Music", audio.transform);
		music.musicSource = music.gameObject.AddComponent<AudioSource>();
		music.oneShotSoundSource = Add<AudioSource>("One Shot", audio.transform);
		music.defaultTrack = new AudioClip { name = "MenuTheme", length = 60.0f };
		return audio;
	}

	private static GameObject StorePrefab()
	{
		GameObject store = Engine.Prefab("Store");
		store.tag = "Store";
		store.AddComponent<AudioSource>();
		store.AddComponent<Store>();
		Item(store, "coins_small", StoreItem.CurrencyType.RealWorld, StoreItem.PurchaseType.Consumable, StoreItem.Category.Coins, 0);
		// The pistol is owned at cost 0 and starts equipped. The rifle costs 500 in-game coins and
		// starts unequipped.
		Item(store, "pistol", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.Owned, StoreItem.Category.Weapons, 0).gameObject.AddComponent<Equipment>().equipped = true;
		Item(store, "rifle", StoreItem.CurrencyType.InGame, StoreItem.PurchaseType.OnceOff, StoreItem.Category.Weapons, 500).gameObject.AddComponent<Equipment>();
		return store;
	}

	private static StoreItem Item(GameObject store, string id, StoreItem.CurrencyType currency, StoreItem.PurchaseType purchase, StoreItem.Category category, int cost)
	{
		StoreItem item = Add<StoreItem>(id, store.transform);
		item.storeItemID = id;
		item.displayTitle = id;
		item.currencyType = currency;
		item.purchaseType = purchase;
		item.category = category;
		item.cost = cost;
		return item;
	}

	private static GameObject WalletPrefab()
	{
		GameObject wallet = Engine.Prefab("Wallet");
		wallet.tag = "Wallet";
		wallet.AddComponent<Wallet>().audioSource = wallet.AddComponent<AudioSource>();
		return wallet;
	}

	// The levels' data, the game modes and the leaderboards, found through the "SceneTransferData" tag.
	private static GameObject LevelDataPrefab()
	{
		GameObject levels = Engine.Prefab("LevelData");
		levels.tag = "SceneTransferData";
		GameModeManager modes = levels.AddComponent<GameModeManager>();
		modes.gameMode = GameModes.Story;
		// One settings entry is made per index. For example, i = 1 gives mode Story, displayName
		// "Story" and modeLeaderboardID "mode_1".
		modes.modeSettings = new GameModeSettings[GameModeManager.GameModesCount];
		for (int i = 0; i < modes.modeSettings.Length; i++)
		{
			modes.modeSettings[i] = new GameModeSettings { mode = (GameModes)i, displayName = ((GameModes)i).ToString(), modeLeaderboardID = "mode_" + i };
		}
		PersistantLevelDataManager manager = levels.AddComponent<PersistantLevelDataManager>();
		// The leaderboard manager is given the level data manager on the same object.
		levels.AddComponent<LeaderboardManager>().levelData = manager;
		string[] names = { "Initialisation", "Main Menu", "Level 1" };
		for (int i = 0; i < names.Length; i++)
		{
			// Objects and ids are padded to two digits, for example "Level02" and "level02".
			LevelData level = Add<LevelData>("Level" + i.ToString("00"), levels.transform);
			level.levelID = "level" + i.ToString("00");
			level.displayName = names[i];
			// Only indices 0 and 1, Initialisation and Main Menu, are marked as briefings; Level 1
			// is not.
			level.isBriefing = i < 2;
		}
		return levels;
	}

	private static GameObject FyberPrefab()
	{
		GameObject fyber = Engine.Prefab("Fyber");
		fyber.tag = "Fyber";
		fyber.AddComponent<FyberManager>();
		fyber.AddComponent<FyberInputBlocker>();
		return fyber;
	}

	private static GameObject UpsightPrefab()
	{
		GameObject upsight = Engine.Prefab("Upsight");
		upsight.tag = "Upsight";
		upsight.AddComponent<UpsightHelper>();
		upsight.AddComponent<UpsightInputBlocker>();
		return upsight;
	}

	// Scene 1, loaded additively by the splash: the menu scene's "Start" object with its audio listener.
	private static void MenuScene()
	{
		// "Start" is a root object; its listener and main camera are its children.
		GameObject start = new GameObject("Start");
		Add<AudioListener>("Listener", start.transform);
		Camera camera = Add<Camera>("Main Camera", start.transform);
		camera.tag = "MainCamera";
	}

	// Scene 2: a level, whose initialisation controller hands its setup to the first one.
	private static void LevelScene()
	{
		// The order is an empty array rather than null, so this controller has no prefabs of its
		// own to spawn.
		Add<InitialisationController>("Initialisation", null).initialisationOrder = new InitialisationParameters[0];
		Add<Camera>("Main Camera", null).tag = "MainCamera";
	}
}
