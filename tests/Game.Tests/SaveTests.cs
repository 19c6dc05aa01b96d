using System.Linq;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using Xunit;

public class SaveTests
{
	static PersistantLevelDataManager levels;

	// The boot scene: the level data of a briefing and two levels (scenes 1 and 2), the leaderboard manager that
	// signs the player in to the online game service, the store with one weapon bought with coins, and the wallet.
	static void BootScene()
	{
		World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0];
		levels = World.Add<PersistantLevelDataManager>("Levels");
		levels.firstLevelSceneIndex = 1;
		levels.chapterUnlockStoreItemIDs = new string[0];
		levels.gameObject.AddComponent<GameModeManager>();
		foreach (string level in new[] { "Level0", "Level1", "Level2" })
		{
			LevelData data = World.Add<LevelData>(level);
			data.levelID = level;
			data.transform.parent = levels.transform;
		}
		World.Add<LeaderboardManager>("Leaderboards").levelData = levels;
		Store store = World.Add<Store>("Store");
		StoreItem rifle = World.Add<StoreItem>("Rifle");
		rifle.transform.parent = store.transform;
		rifle.storeItemID = "rifle";
		rifle.displayTitle = "RIFLE";
		rifle.category = StoreItem.Category.Weapons;
		rifle.cost = rifle.costPaidVersion = 300;
		World.Add<Wallet>("Wallet");
	}

	// A level's highscore and the unlock it earned, saved when the level ends, come back in the next run: the
	// unlock as the game starts, the score (kept under the player's id) once the player has signed in again.
	[Fact]
	public void LevelProgressSavedAtLevelEndLoadsInNextRun()
	{
		string dataPath = PlayLevel1();

		World.Start(BootScene, dataPath);
		Assert.True(levels.LevelUnlocked(2));
		Assert.Equal(0, levels.GetHighscore(1, GameModes.Story));
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);
		Assert.Equal(5000, levels.GetHighscore(1, GameModes.Story));
		Assert.False(World.ErrorLogged());
	}

	// A mode's best score, on a display woken before the level data, shows once the player's scores load.
	[Fact]
	public void ModeHighscoreShowsOnceTheScoresLoad()
	{
		string dataPath = PlayLevel1();
		GameModeHighscoreDisplay display = null;
		World.Start(() =>
		{
			display = World.Add<GameModeHighscoreDisplay>("Best");
			display.modeType = GameModes.Story;
			display.scoreDisplay = World.Add<TextMesh>("Score");
			display.modeName = World.Add<TextMesh>("Mode");
			BootScene();
			levels.GetComponent<GameModeManager>().modeSettings = new[] { new GameModeSettings(), new GameModeSettings() };
		}, dataPath);
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);
		Assert.Equal("Best: 5000", display.scoreDisplay.text);
	}

	// A level data manager that is gone no longer follows the player's sign-in.
	[Fact]
	public void DestroyedLevelDataIgnoresThePlayersSignIn()
	{
		World.Start(BootScene);
		Object.Destroy(levels.gameObject);
		World.Run(0.1f);
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);
		Assert.False(SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(GameService.playerIdentifier() + "scores.save"));
	}

	// A save file with one byte changed is refused as a whole, and a file left alone still loads.
	[Fact]
	public void ChangedSaveFileIsRefused()
	{
		string dataPath = PlayLevel1();
		byte[] unlocked = CloudFile.readAllBytes("unlocked.save", false);
		unlocked[unlocked.Length - 1] ^= 1;
		CloudFile.writeAllBytes("unlocked.save", unlocked);

		World.Start(BootScene, dataPath);
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);
		Assert.False(levels.LevelUnlocked(2));
		Assert.Equal(5000, levels.GetHighscore(1, GameModes.Story));
	}

	static string PlayLevel1()
	{
		string dataPath = World.Start(BootScene);
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);
		levels.SetHighscore(1, 5000, GameModes.Story);
		levels.UnlockLevel(1);
		SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
		return dataPath;
	}

	// Coins earned and a weapon bought with them are saved with the purchase, which is reported to analytics, and
	// the next run starts with the balance and the weapon; a reset-save run wipes them.
	[Fact]
	public void CoinsAndOwnedItemsCarryToNextRun()
	{
		string dataPath = World.Start(BootScene);
		Wallet.AddCoins(500, false);
		Store.Purchase("rifle");
		UnityAnalytics.CustomEventCall purchase = UnityAnalytics.CustomEvents.Single(e => e.name == "Success_Event");
		Assert.Equal("RIFLE", purchase.parameters["Item"]);
		Assert.Equal("Achieve", purchase.parameters["Money"]);

		World.Start(BootScene, dataPath);
		Assert.Equal(200, Wallet.GetCoins());
		Assert.True(Store.GetItemOwned("rifle"));
		Assert.False(World.ErrorLogged());

		// A run in the reset-save test config deletes them: the run after it starts afresh.
		World.Start(() => { DebugConfigs.debugConfig = DebugConfig.TestResetSave; BootScene(); }, dataPath);
		World.Start(BootScene, dataPath);
		Assert.Equal(0, Wallet.GetCoins());
		Assert.False(Store.GetItemOwned("rifle"));
	}

	// After the set number of completed levels the player is asked once for a review, and REVIEW opens the
	// store page.
	[Fact]
	public void ReviewIsAskedOnceAfterEnoughLevels()
	{
		GenericPopup popup = null;
		World.Start(() =>
		{
			World.Add<ReviewApp>("Review").levelsBeforePrompt = 2;
			UIMenu menu = World.Add<UIMenu>("GenericPopup");
			menu.transitions = new UIMenu.UIMenuTransition[0];
			popup = menu.gameObject.AddComponent<GenericPopup>();
			UIMenuManager popups = World.Add<UIMenuManager>("Popups");
			popups.mainUIMenuManager = false;
			popups.menus = new[] { menu };
			popups.menusPrefabs = new GameObject[0];
			popups.gameObject.AddComponent<UIPopupMananger>();
		});
		ReviewApp.LevelCompletedStatic();
		Assert.False(ReviewApp.CheckShouldPromptStatic());
		ReviewApp.LevelCompletedStatic();
		Assert.True(ReviewApp.CheckShouldPromptStatic());
		popup.RightPressed();
		Assert.Single(Application.OpenedURLs);
		ReviewApp.LevelCompletedStatic();
		Assert.False(ReviewApp.CheckShouldPromptStatic());
		Assert.False(World.ErrorLogged());
	}

	// A page launched after a delay from the pause menu, with time stopped, still opens.
	[Fact]
	public void PageLaunchedWhilePausedOpens()
	{
		LaunchWebPages pages = null;
		World.Start(() =>
		{
			World.Add<DeltaRealtime>("Realtime");
			pages = World.Add<LaunchWebPages>("Web Pages");
		});
		PauseGameControl.PauseStatic();
		pages.StartCoroutine(pages.LaunchPageAfterWindowed("http://links.example/help", 0.5f, 0.5f));
		World.Run(1.5f);
		Assert.Equal(new[] { "http://links.example/help" }, Application.OpenedURLs);
	}
}
