using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Cloud.Analytics;
using UnityStandIn;
using Xunit;

public class SettingsTests
{
	// Every mode's highscore written into a save reads back by the mode's name, past a mode this build no longer
	// has; a merge keeps the higher score.
	[Fact]
	public void LevelSaveDataKeepsEachModesHighscore()
	{
		LevelSaveData saved = new LevelSaveData();
		saved.Initialise(3, "level3", true);
		GameModes[] modes = { GameModes.Story, GameModes.Arcade, GameModes.Survival, GameModes.Timebomb, GameModes.Precision };
		for (int i = 0; i < modes.Length; i++)
		{
			saved.SetHighscore(100 * (i + 1), modes[i]);
		}
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		foreach (string tag in new[] { "ID_MODE", "Sniper", "ID_MODE_END" })
		{
			writer.Write(tag);
		}
		saved.WriteScores(ref writer);

		LevelSaveData loaded = new LevelSaveData();
		loaded.Initialise(3, "level3", false);
		loaded.SetHighscore(1000, GameModes.Story);
		BinaryReader reader = new BinaryReader(new MemoryStream(stream.ToArray()));
		LevelSaveData.Read(loaded, ref reader, true);

		Assert.Equal(1000, loaded.GetHighscore(GameModes.Story));
		for (int i = 1; i < modes.Length; i++)
		{
			Assert.Equal(100 * (i + 1), loaded.GetHighscore(modes[i]));
			Assert.True(loaded.GetHighscoreSet(modes[i]));
		}
	}

	// The mode settings are indexed by mode: names, levels type and leaderboard come from the current mode's
	// entry; difficulty rises per level, drops to nothing on a continue and comes back a fifth per level.
	[Fact]
	public void GameModeManagerReadsTheSettingsOfEachMode()
	{
		World.Start(() =>
		{
			GameModeManager manager = World.Add<GameModeManager>("Modes");
			manager.modeSettings = new GameModeSettings[GameModeManager.GameModesCount - 1];
			for (int i = 0; i < manager.modeSettings.Length; i++)
			{
				GameModes mode = (GameModes)i;
				manager.modeSettings[i] = new GameModeSettings { mode = mode, displayName = mode.ToString(), modeLeaderboardID = "board_" + i, increaseDifficulty = true };
			}
			manager.modeSettings[(int)GameModes.Survival].levels = GameModeSettings.LevelsType.Arena;
		});

		GameModeManager.SetGameMode(GameModes.Survival);
		Assert.Equal("Survival", GameModeManager.GetModeName());
		Assert.Equal("Timebomb", GameModeManager.GetModeName(GameModes.Timebomb));
		Assert.Equal("UNDEFINED2", GameModeManager.GetModeName(GameModes.Precision));
		Assert.Equal("board_3", GameModeManager.GetModeLeaderboardID());
		Assert.Equal(GameModeSettings.LevelsType.Arena, GameModeManager.GetLevelsType());
		Assert.Equal(GameModeSettings.LevelsType.Standard, GameModeManager.GetLevelsType(GameModes.Story));

		for (int i = 0; i < 6; i++)
		{
			GameModeManager.LevelAccomplished();
		}
		Assert.Equal(6, GameModeManager.GetDifficultyCount());
		GameModeManager.ContinueUsed();
		Assert.Equal(0, GameModeManager.GetDifficultyCount());
		GameModeManager.LevelAccomplished();
		Assert.Equal(1, GameModeManager.GetDifficultyCount());
	}

	// FyberManager and the popups it shows its waits and answers on.
	internal static UIMenuManager Ads()
	{
		World.Add<DeltaRealtime>("Realtime");
		UIMenuManager popups = World.Add<UIMenuManager>("Popups");
		popups.mainUIMenuManager = false;
		popups.menus = new[] { World.Add<UIMenu>("LoadingPopup"), World.Add<UIMenu>("GenericPopup") };
		foreach (UIMenu popup in popups.menus)
		{
			popup.transitions = new UIMenu.UIMenuTransition[0];
			popup.gameObject.AddComponent<GenericPopup>();
		}
		popups.menusPrefabs = new GameObject[0];
		popups.gameObject.AddComponent<UIPopupMananger>();
		World.Add<FyberManager>("Fyber");
		return popups;
	}

	// A rewarded video shown through FyberManager waits for an ad behind the loading popup, plays it, and on a
	// finished ad runs the reward callback, not the cancel one.
	[Fact]
	public void RewardedVideoRunsTheRewardCallback()
	{
		World.Start(() => Ads());
		bool rewarded = false, cancelled = false;
		FyberManager.ShowRewardedVideoAd("continue", () => rewarded = true, () => cancelled = true);
		World.Run(1.5f);

		Assert.True(rewarded);
		Assert.False(cancelled);
		Assert.False(World.ErrorLogged());
	}

	// With no ad to fill the request, the wait ends in the "no videos" popup; its YES tries again, and with
	// an ad there the retry runs the reward callback.
	[Fact]
	public void RewardedVideoWithNoFillOffersARetry()
	{
		UIMenuManager popups = null;
		World.Start(() => popups = Ads());
		FyberPlugin.Fyber.NoFill = true;
		bool rewarded = false, cancelled = false;
		FyberManager.ShowRewardedVideoAd("continue", () => rewarded = true, () => cancelled = true);
		World.Run(0.5f);
		Assert.Equal("GenericPopup", popups.GetCurrentMenu().name);
		Assert.False(rewarded || cancelled);

		FyberPlugin.Fyber.NoFill = false;
		popups.GetCurrentMenu().GetComponent<GenericPopup>().RightPressed();
		World.Run(1.5f);
		Assert.True(rewarded);
		Assert.False(cancelled);
	}

	// The daily and mission-end video offers track their placements with the coins they offer from their first
	// enable; once destroyed, neither answers the daily reward's return nor stays on the mission events.
	[Fact]
	public void VideoOffersTrackTheirRewardAndLetGoWhenDestroyed()
	{
		DailyAdWatchUIHelper daily = null;
		MissionEndAdWatchCoinBonus bonus = null;
		World.Start(() =>
		{
			Ads();
			Wallet.dailyRewardTime = System.DateTime.UtcNow;
			World.Add<CurrencyRewardedVideoAdManager>("Rewards");
			daily = World.Add<UIElement>("Daily").gameObject.AddComponent<DailyAdWatchUIHelper>();
			daily.element = daily.GetComponent<UIElement>();
			daily.descriptionText = World.Add<TextMesh>("Daily Text");
			daily.placementPostfix = "menu";
			bonus = World.Add<UIElement>("Bonus").gameObject.AddComponent<MissionEndAdWatchCoinBonus>();
			bonus.element = bonus.GetComponent<UIElement>();
			bonus.descriptionText = World.Add<TextMesh>("Bonus Text");
		});
		Assert.Equal(new object[] { "freeCoins100_menu", "missionBonusCoins100" }, UnityAnalytics.CustomEvents.Where(e => e.name == "Ad_RV_Placement").Select(e => e.parameters["Placement"]));

		Object.Destroy(daily.gameObject);
		Object.Destroy(bonus.gameObject);
		World.Run(0.1f);
		int events = UnityAnalytics.CustomEvents.Count;
		Wallet.dailyRewardTime = new System.DateTime(2015, 1, 1);
		World.Run(0.1f);
		Assert.Equal(events, UnityAnalytics.CustomEvents.Count);
		Assert.Null(MissionEvents.onMissionComplete);
		Assert.False(World.ErrorLogged());
	}

	// The more-games button's call on the Upsight object puts the Moregames content up, and its game pauser
	// pauses the game (time and sound) while it shows; dismissing the content resumes the game.
	[Fact]
	public void MoreGamesContentPausesTheGameUntilDismissed()
	{
		UpsightHelper upsight = null;
		World.Start(() =>
		{
			upsight = World.Add<UpsightHelper>("Upsight");
			upsight.tag = "Upsight";
			upsight.gameObject.AddComponent<UpsightGamePauser>();
		});
		upsight.MoreGamesEntered();
		World.Run(0.1f);
		Assert.Equal(new[] { "Moregames" }, UpsightManager.DisplayedBillboards);
		Assert.True(PauseGameControl.Paused);
		Assert.Equal(0.0f, Time.timeScale);
		Assert.True(AudioListener.pause);

		UpsightManager.DismissBillboard();
		World.Run(0.1f);
		Assert.False(PauseGameControl.Paused);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(AudioListener.pause);
	}

	// A level loaded while the game was paused starts unpaused with its sound on; an extra unpause (a button
	// pressed twice) does not undo the pause after it.
	[Fact]
	public void LevelLoadedWhilePausedStartsUnpaused()
	{
		World.Start(() => World.Add<PauseGameControl>("Pause"));
		PauseGameControl.PauseStatic();
		Engine.AddScene(1, "Level", () => World.Add<PauseGameControl>("Pause"));
		Application.LoadLevel(1);
		World.Run(0.1f);
		Assert.False(PauseGameControl.Paused);
		Assert.False(AudioListener.pause);
		PauseGameControl.UnpauseStatic();
		PauseGameControl.PauseStatic();
		Assert.Equal(0.0f, Time.timeScale);
	}
}
