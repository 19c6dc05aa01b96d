using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityStandIn;
using Xunit;

public class AchievementTests
{
	static InGameAchievement community;
	static InGameAchievement share;
	static InGameAchievementNotificationUI achievementPopup;

	// The achievements of the boot scene, with the notification pop-ups that show them: "community" adds up
	// every report, "share" keeps the highest one reported.
	static void AchievementScene()
	{
		World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0];
		Transform achievements = World.Add<InGameAchievementManager>("Achievements").transform;
		community = Achievement(achievements, "community", true);
		share = Achievement(achievements, "share", false);

		NotificationManager notifications = World.Add<NotificationManager>("Notifications");
		notifications.noNitificationMenus = new UIMenu[0];
		achievementPopup = notifications.achievementNotification = World.Add<InGameAchievementNotificationUI>("Achievement Popup");
		achievementPopup.animationNode = Clip(achievementPopup);
		achievementPopup.uiTitle = World.Add<TextMesh>("Title");
		achievementPopup.description = World.Add<TextMesh>("Description");
		achievementPopup.description.font = new Font();
		achievementPopup.uiIcon = World.Add<MeshRenderer>("Medal");
		notifications.miniGoalNotification = World.Add<InGameMiniGoalNotificationUI>("Mini Goal Popup");
		notifications.miniGoalNotification.animationNode = Clip(notifications.miniGoalNotification);
		notifications.storeItemNotification = World.Add<StoreItemNotificationUI>("Store Popup");
		notifications.storeItemNotification.animationNode = Clip(notifications.storeItemNotification);
		notifications.storeItemNotification.menuMapDef = new StoreItemNotificationUI.CategoryMenuMap[0];
		notifications.storeItemAdWatchNotification = World.Add<StoreItemAdWatchNotificationUI>("Ad Popup");
		notifications.storeItemAdWatchNotification.animationNode = Clip(notifications.storeItemAdWatchNotification);
		UIMenuManager popups = World.Add<UIMenuManager>("Popups");
		popups.mainUIMenuManager = false;
		popups.menus = new UIMenu[0];
		popups.menusPrefabs = new GameObject[0];
		popups.gameObject.AddComponent<UIPopupMananger>();
		World.Add<LeaderboardManager>("Leaderboards");
	}

	static InGameAchievement Achievement(Transform manager, string id, bool addReports)
	{
		InGameAchievement achievement = World.Add<InGameAchievement>(id);
		achievement.transform.parent = manager;
		achievement.achievementID = id;
		achievement.displayTitle = id.ToUpper();
		achievement.target = 2;
		achievement.addReports = addReports;
		return achievement;
	}

	static Animation Clip(Component popup)
	{
		Animation animation = popup.gameObject.AddComponent<Animation>();
		animation.clip = new AnimationClip { name = popup.name, length = 2 };
		return animation;
	}

	// Each web page reports to both achievements: the second report completes the counter that adds, shows its
	// pop-up and reports it to the platform's achievements, while the one that keeps the highest report stays at 1.
	// A reset starts only an unfinished one again.
	[Fact]
	public void CounterReachingTargetCompletesAndShowsNotification()
	{
		World.Start(AchievementScene);
		LeaderboardManager.GetInstance().Initialise();

		LaunchWebPages.LaunchFacebookPageStatic();
		World.Run(0.1f);
		Assert.False(community.IsComplete());
		Assert.False(achievementPopup.gameObject.activeSelf);

		LaunchWebPages.LaunchTwitterFeedStatic();
		World.Run(0.1f);
		Assert.True(community.IsComplete());
		Assert.True(achievementPopup.gameObject.activeSelf);
		Assert.True(achievementPopup.animationNode.isPlaying);
		Assert.Equal("COMMUNITY", achievementPopup.uiTitle.text);
		Assert.Equal(50.0f, share.GetCompletionPercentage());
		Assert.Equal(1, InGameAchievementManager.GetInstance().GetAchievementCompletedCount(InGameAchievement.AchievementCategory.All, InGameAchievement.AchievementType.All));
		Dictionary<string, float> platform = null;
		GameService.loadAchievements(loaded => platform = loaded);
		World.Run(0.1f);
		Assert.Equal(new[] { "community" }, platform.Keys);

		InGameAchievementManager.ResetAchievement("community");
		InGameAchievementManager.ResetAchievement("share");
		Assert.True(community.IsComplete());
		Assert.Equal(0.0f, share.GetCompletionPercentage());
		Assert.False(World.ErrorLogged());
	}

	// Progress saved at a level's end is loaded by the next run, so one more report completes the achievement there.
	[Fact]
	public void ProgressSavedAtLevelEndCarriesToNextRun()
	{
		string dataPath = World.Start(AchievementScene);
		InGameAchievementManager.ReportAchievement("community", 1);
		SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);

		World.Start(AchievementScene, dataPath);
		World.Run(0.1f);
		Assert.Equal(50.0f, community.GetCompletionPercentage());
		InGameAchievementManager.ReportAchievement("community", 1);
		World.Run(0.1f);
		Assert.True(achievementPopup.gameObject.activeSelf);
		Assert.False(World.ErrorLogged());
	}

	// A menu opened before the achievements are there, and freed and opened again, lists them once their saved
	// progress loads, each item shown as its scroller is.
	[Fact]
	public void AchievementMenuListsTheAchievementsOnceTheyLoad()
	{
		string dataPath = World.Start(AchievementScene);
		SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
		InGameAchievementMenu menu = null;
		World.Start(() =>
		{
			World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0];
			menu = World.Add<InGameAchievementMenu>("Achievements Menu");
			menu.scroller = World.Add<Rigidbody>("Scroller").gameObject.AddComponent<UIDragScroll>();
			menu.achievementItemParent = menu.scroller.transform;
			GameObject item = menu.achievementMenuItem = Engine.Prefab("Achievement Item");
			item.SetActive(false);
			InGameAchievementMenuItem row = item.AddComponent<InGameAchievementMenuItem>();
			row.positionNode = item.transform;
			row.heading = item.AddComponent<TextMesh>();
			(row.description = World.Add<TextMesh>("Description")).font = new Font();
			row.percentage = (row.medal = World.Add<MeshRenderer>("Medal")).gameObject.AddComponent<TextMesh>();
			row.description.transform.parent = row.medal.transform.parent = item.transform;
		}, dataPath);
		menu.UpdateAchievementItems();
		menu.FreeMenu();
		menu.UpdateAchievementItems();
		Transform achievements = World.Add<InGameAchievementManager>("Achievements").transform;
		Achievement(achievements, "community", true);
		World.Run(0.1f);
		Assert.Equal(1, menu.achievementItemParent.childCount);
		Assert.True(menu.achievementItemParent.GetChild(0).gameObject.activeSelf);
		Assert.False(World.ErrorLogged());
	}

	static StatCounter rankXP;
	static PromotionPopup promotion;
	static MiniGoalsComplete allComplete;

	// The boot scene with "community" and "share" as its two mini goals, the statistics holding the player's rank
	// (RankXP, kept across levels), the promotion pop-up and the screen for all mini goals complete.
	static void RankScene()
	{
		AchievementScene();
		community.achievementType = share.achievementType = InGameAchievement.AchievementType.MiniGoal;
		World.Add<InputManager>("Input");
		World.Add<DeltaRealtime>("Realtime");
		rankXP = World.Add<StatCounter>("Rank");
		rankXP.statID = StatisticsManager.StatID.RankXP;
		rankXP.resetOnLevelLoad = false;
		World.Add<StatisticsManager>("Statistics").stats = new[] { rankXP };
		promotion = World.Add<PromotionPopup>("Promotion");
		promotion.slideOnOff = Slide(promotion, out promotion.rankTitleText, out promotion.medalRenderer);
		promotion.rankUpAnimation = promotion.animation.clip;
		promotion.gameObject.AddComponent<AudioSource>();
		promotion.emitOnce = promotion.gameObject.AddComponent<SharedParticleEmitter>();
		promotion.emitOnce.particleEffect = Engine.Prefab("Sparks");
		allComplete = World.Add<MiniGoalsComplete>("Mini Goals Complete");
		allComplete.slideOnOff = Slide(allComplete, out allComplete.rankTitleText, out allComplete.medalRenderer);
	}

	static SlideOnOff Slide(Component screen, out TextMesh title, out Renderer medal)
	{
		Animation animation = Clip(screen);
		SlideOnOff slide = screen.gameObject.AddComponent<SlideOnOff>();
		animation.AddClip(slide.slideOn = new AnimationClip { name = "On", length = 0.5f, wrapMode = WrapMode.ClampForever }, "On");
		animation.AddClip(slide.slideOff = new AnimationClip { name = "Off", length = 0.5f }, "Off");
		title = World.Add<TextMesh>("Title");
		medal = World.Add<MeshRenderer>("Medal");
		medal.sharedMaterial = new Material();
		return slide;
	}

	// Each mini goal completed raises the rank by one and promotes the player from the old rank's name and medal to
	// the new one's; the last one also shows that all the mini goals are complete, at the new rank. The rank is
	// saved with the statistics, so the next run starts there.
	[Fact]
	public void CompletedMiniGoalsRaiseRankAndShowPromotion()
	{
		string dataPath = World.Start(RankScene);
		World.Run(0.1f);
		foreach (InGameAchievement miniGoal in new[] { community, share })
		{
			InGameAchievementManager.ReportAchievement(miniGoal.achievementID, 2);
			World.Run(0.1f);
			Assert.Equal(RankManager.GetRankName(rankXP.Count - 1), promotion.rankTitleText.text);
			Assert.Equal(miniGoal == share, allComplete.rankTitleText.text == "RANK 3");
			World.Run(5.0f);
			Assert.Equal(RankManager.GetRankName(rankXP.Count), promotion.rankTitleText.text);
			Assert.Equal("RankMedals/" + rankXP.Count, promotion.medalRenderer.material.GetTexture("_MainTex").name);
		}
		Assert.Equal(2, rankXP.Count);
		Assert.Equal("RankMedals/2", allComplete.medalRenderer.material.GetTexture("_MainTex").name);

		World.Start(RankScene, dataPath);
		World.Run(0.1f);
		Assert.Equal(2, rankXP.Count);
		Assert.False(World.ErrorLogged());
	}

	// A rank shown as infinite is saved as the rank it holds, and a saved stat this build no longer has is passed
	// over while the others load.
	[Fact]
	public void StatisticsSaveTheStoredCountAndSkipUnknownStats()
	{
		string dataPath = World.Start(RankScene);
		World.Run(0.1f);
		rankXP.SetCount(3);
		rankXP.Infinity = true;
		SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);
		World.Start(RankScene, dataPath);
		World.Run(0.1f);
		Assert.Equal(3, rankXP.Count);

		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);
		foreach (string stat in new[] { "Headshots", "RankXP" })
		{
			writer.Write("ID_COUNTER");
			writer.Write(stat);
			writer.Write(4);
		}
		writer.Write("ID_STATS_MANAGER_END");
		ulong crc = 0;
		CloudFile.writeAllBytes("statistics.save", CRCCheckManager.CRCData(stream.ToArray(), ref crc));
		World.Start(RankScene, dataPath);
		World.Run(0.1f);
		Assert.Equal(4, rankXP.Count);
		Assert.False(World.ErrorLogged());
	}

	static PersistantLevelDataManager levels;

	// A story chapter of a briefing and one level (scene 1), whose board is "chapter_000", and the leaderboard
	// manager over it, built for Amazon: its id map names that board "amzn.chapter.1" on the service.
	static void LeaderboardScene()
	{
		Platforms.platform = Platform.Amazon;
		levels = World.Add<PersistantLevelDataManager>("Levels");
		levels.firstLevelSceneIndex = 1;
		GameModeManager modes = levels.gameObject.AddComponent<GameModeManager>();
		modes.gameMode = GameModes.Story;
		modes.modeSettings = new[] { new GameModeSettings(), new GameModeSettings { mode = GameModes.Story } };
		foreach (string level in new[] { "Level0", "Level1" })
		{
			LevelData data = World.Add<LevelData>(level);
			data.levelID = level;
			data.transform.parent = levels.transform;
		}
		LeaderboardManager leaderboards = World.Add<LeaderboardManager>("Leaderboards");
		leaderboards.levelData = levels;
		leaderboards.gameCircleLeaderboardIDs = leaderboards.gameObject.AddComponent<IDMapStringString>();
		leaderboards.gameCircleLeaderboardIDs.achievementIDMap = new[] { new IDMapStringString.IDMapEntry { gameId = "chapter_000", mappedId = "amzn.chapter.1" } };
	}

	// Once the player is signed in, a chapter score submitted as the tally does comes back as the player's rank
	// among the others on that chapter's board.
	[Fact]
	public void SubmittedScoreComesBackAsPlayersRank()
	{
		World.Start(LeaderboardScene);
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);
		GameService.AddScoreForTest("amzn.chapter.1", "rival", 9000);
		GameService.AddScoreForTest("amzn.chapter.1", "novice", 100);
		string rankText;
		Assert.Equal(-1, levels.GetAggregateRank(1, GameModes.Story, out rankText));
		Assert.Equal("NOT RANKED", rankText);

		levels.SetHighscore(1, 5000, GameModes.Story);
		LeaderboardManager.SubmitOnlineScore(1, GameModes.Story);
		LeaderboardManager.GetInstance().RetrieveOnlineScoresForPlayer(1, GameModes.Story);
		World.Run(0.1f);

		Assert.Equal(2, levels.GetAggregateRank(1, GameModes.Story, out rankText));
		Assert.Equal("2", rankText);
		Assert.False(World.ErrorLogged());
	}

	// A score submitted before the sign-in answers waits; saved when the game goes to the background, it is sent
	// by the next run once the player signs in there, and the rank comes back.
	[Fact]
	public void ScoreSubmittedBeforeSignInIsSentOnceSignedIn()
	{
		string dataPath = World.Start(LeaderboardScene);
		LeaderboardManager.GetInstance().Initialise();
		levels.SetHighscore(1, 5000, GameModes.Story);
		LeaderboardManager.SubmitOnlineScore(1, GameModes.Story);
		Engine.SetPaused(true);

		World.Start(LeaderboardScene, dataPath);
		GameService.AddScoreForTest("amzn.chapter.1", "rival", 9000);
		LeaderboardManager.GetInstance().Initialise();
		World.Run(0.1f);

		string rankText;
		Assert.Equal(2, levels.GetAggregateRank(1, GameModes.Story, out rankText));
	}
}
