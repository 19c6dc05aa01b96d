/*
 * Runs the end-of-level score screen. TallyScore snapshots the score (accuracy or points, by
 * scoring type), the highscore, medals and the aggregate score and rank. It saves any new
 * highscore, unlocks the level, submits the score online and starts AnimateScoreValues. That
 * coroutine counts the score up, moves the medal display and flashes improved values. It also
 * reports achievements, may spawn bonus coins, triggers a save, sends analytics and finally
 * re-enables enableElements. Menu transitions stop and restart the coroutine through tallyGoing
 * and tallySuspended. Input during a running tally sets hurryTally to shorten the waits.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class ScoreTally : MonoBehaviour {
	
	private ScoreCounter scoreCounterController;
	
	public MedalDisplay medalDisplay;
	
	private PersistantLevelDataManager levelData;
	
	public TextMesh headingTop;
	public TextMesh headingBottom;

	public float startTallyDelay = 0.5f;
	public float itemTallyTime = 0.3f;
	public float betweenItemTallyDelay = 0.2f;
	
	private int totalScore;
	public FastDigits totalScoreGUI;
	
	public float tallySpeed = 0.25f;
	
	private int highscore;
	public TextMesh highscoreGUI;
	public BlinkerParameters highscoreBlinkerParameters;
	
	private int aggregateScore;
	public TextMesh aggregateNameGUI;
	public TextMesh aggregateScoreGUI;
	public BlinkerParameters aggregateScoreBlinkerParameters;
	public TextMesh aggregateRankingGUI;
	public BlinkerParameters aggregateRankingBlinkerParameters;
	
	public AudioClip newHighScoreSound;
	
	public UIElement[] enableElements;
	
	private NotificationManager notificationManager;

	public GameObject mayhemCoinsBonus;
	public Transform mayhenCoinBonusSpawn;
	public Transform mayhenCoinsSpawn;
	public AudioClip coinsManySound;

	private bool hurryTally = false;
	private bool tallyGoing = false;
	private bool coinsSpawned = false;

	/// <summary>
	/// Stays true from TallyScore until the animation's own aggregate refresh. While it is true,
	/// leaderboard callbacks are ignored, so a rank change is not shown before the score has
	/// counted up.
	/// </summary>
	private bool tallyGoingAndNotRankUpdated = false;

	private int minMedals;
	
	/// <summary>
	/// -1 means no rank is known yet, so the first positive rank counts as an improvement.
	/// </summary>
	private int aggregateRank = -1;
	
	void Awake() {
		// The ScoreCounter lookup waits until after loading, and OnPostLoad unregisters itself
		// once it has run.
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
		LeaderboardManager.onScoreForPlayerUpdated += OnPlayerRankUpdated;
	}

	void OnDestroy() {
		LeaderboardManager.onScoreForPlayerUpdated -= OnPlayerRankUpdated;
	}

	void OnPostLoad() {
		notificationManager = NotificationManager.GetInstance();
		GameObject scoreCounterObject = CachedUniqueTagObjectMap.GetObject("ScoreCounter");
		scoreCounterController = scoreCounterObject.GetComponent<ScoreCounter>();
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void TallyScore() {

		// When the review prompt should show, the whole tally is skipped: nothing is saved,
		// submitted or animated.
		if (ReviewApp.CheckShouldPromptStatic()) {
			return; 
		}

		ReviewApp.LevelCompletedStatic();

		hurryTally = false;
		
		GameModes gameMode = GameModeManager.GetGameMode();

		levelData = PersistantLevelDataManager.GetInstance();
		if (headingTop != null) {
			headingTop.text = levelData.GetHeadingTopText(Application.loadedLevel);
		}
		if (headingBottom != null) {
			headingBottom.text = levelData.GetHeadingBottomText(Application.loadedLevel);
		}		
		
		if (medalDisplay != null) {
			medalDisplay.ResetActuallyDisplayed();
			medalDisplay.SetMaxVisibleMedals(levelData.GetMaxLevelMedalCount(Application.loadedLevel, gameMode));
			// Medals earned before this run. The animation never displays fewer than this.
			minMedals = levelData.GetMedalEarnedCount(Application.loadedLevel, gameMode);
			medalDisplay.DisplayMedals(minMedals, 0);
		}

		highscore = levelData.GetHighscore(Application.loadedLevel, gameMode);
		
		GameModeSettings.ScoringType scoringType = GameModeManager.GetScoringType();
		if (scoringType == GameModeSettings.ScoringType.Accuracy) {
			totalScore = scoreCounterController.accuracyCounter.Count;
		}
		else {
			totalScore = scoreCounterController.scoreCounter.Count;
		}
		
		// Resetting clears the counters, so from here the run's score exists only in totalScore.
		scoreCounterController.ResetScore();
		
		if (highscoreGUI != null) {
			highscoreGUI.text = highscore.ToString();
		}

		totalScoreGUI.SetDigits(0);
		
		aggregateScore = levelData.GetAggregateScore(Application.loadedLevel, gameMode);

		string aggregateRankString = string.Empty;
		aggregateRank = levelData.GetAggregateRank(Application.loadedLevel, gameMode, out aggregateRankString);
		
		if (aggregateNameGUI != null) {
			aggregateNameGUI.text = levelData.GetAggregateName(Application.loadedLevel);
		}
		aggregateScoreGUI.text = aggregateScore.ToString();
		if (aggregateRankingGUI != null) {
			aggregateRankingGUI.text = aggregateRankString;
		}
		
		// Saved immediately, while the local highscore field keeps the old value so the animation
		// can still detect and flash the new record.
		if (totalScore > highscore) {
			levelData.SetHighscore(Application.loadedLevel, totalScore, gameMode);
		}
		
		if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard) {
			levelData.UnlockLevel(Application.loadedLevel);

			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("totalCompleted", levelData.GetLevelsCompletedCount().ToString());
			
			UnityAnalytics.CustomEvent("levelComplete", eventData);
		}
		
		// send online score
		LeaderboardManager.SubmitOnlineScore(Application.loadedLevel, gameMode);
		
		// Stops any earlier tally. The enableElements stay hidden until the animation finishes.
		StopAllCoroutines();

		for (int i = 0; i < enableElements.Length; i++) {
			UIElement element = enableElements[i];
			if (element != null) {
				element.Disable();
			}
		}

		tallyGoing = true;
		tallyGoingAndNotRankUpdated = true;
		coinsSpawned = false;
		tallySuspended = false;
		animatiedScore = 0;
		StartCoroutine(AnimateScoreValues());	
	}

	public void OnMenuDeactivate() {
		OnTransitionOff();
	}

	public void OnTransitionOff() {
		// Only a running tally is stopped and marked suspended. OnTransitionOn then starts
		// AnimateScoreValues again from the beginning, and coinsSpawned, which is not reset there,
		// keeps bonus coins from spawning twice.
		if (tallyGoing) {
			StopAllCoroutines();
			tallySuspended = true;
		}
	}

	/// <summary>
	/// A newly loaded scene drops any tally state left from before.
	/// </summary>
	public void OnLevelWasLoaded(int levelIndex) {
		tallySuspended = false;
		tallyGoing = false;
		tallyGoingAndNotRankUpdated = true;
	}


	public void OnTransitionOn() {
		if (!tallySuspended || !tallyGoing) {
			return;
		}

		tallySuspended = false;
		if (tallyGoing) {
			StartCoroutine(AnimateScoreValues());
		}
	}
	
	/// <summary>
	/// Waits startTallyDelay, plus 0.3 s unless already hurried, then advances the timer by
	/// deltaTime × tallySpeed per frame, adding 2 × deltaTime when hurried. With the defaults, 0.3
	/// / 0.25 = 1.2 s of game time, or about 0.13 s when hurried.
	/// </summary>
	private IEnumerator AnimateScoreValues() {

		float tallyTime = itemTallyTime;

		GameModes gameMode = GameModeManager.GetGameMode();

		yield return new WaitForSeconds(startTallyDelay);
		if (!hurryTally) {
			yield return new WaitForSeconds(0.3f);
		}

		float timer = 0.0f;
		float inverseTallyTime = 1.0f / tallyTime;
		while (timer < tallyTime) {
			timer += Time.deltaTime * tallySpeed;

			if (hurryTally) {
				timer += Time.deltaTime * 2.0f;
			}
			
			float lerp = timer * inverseTallyTime;

			int lastAnimatedScore = animatiedScore;

			// SmoothStep eases the count from 0 to totalScore, and because it clamps its input, a
			// lerp above 1 on the last frame still gives at most totalScore.
			animatiedScore = (int)Mathf.SmoothStep(0.0f, totalScore, lerp);

			// audio
			if (lastAnimatedScore != animatiedScore && audio != null) {
				// Restarts the tick only when it is silent or at least 0.05 s into the clip, which
				// limits how often it retriggers.
				if (!audio.isPlaying || audio.time > 0.05f) {
					audio.Play();
				}
			}

			totalScoreGUI.SetDigits(animatiedScore);
			
			if (medalDisplay != null) {
				int currentMedal = Mathf.Max(minMedals, levelData.GetMedalEarnedCount(Application.loadedLevel, animatiedScore, gameMode));
				medalDisplay.SetDisplayMedalsTarget(currentMedal, levelData.GetCurrentMedalPercentage(Application.loadedLevel, animatiedScore, currentMedal, gameMode));
			}
				
			yield return null;
		}
		
		// Writes the exact total, since the loop's last eased value can fall short of it.
		totalScoreGUI.SetDigits(totalScore);

		if (totalScore != animatiedScore && audio != null) {
			if (!audio.isPlaying || audio.time > 0.05f) {
				audio.Play();
			}
		}
		
		if (medalDisplay != null) {
			int totalMedalsEarnedOnLevel = levelData.GetMedalEarnedCount(Application.loadedLevel, totalScore, gameMode);
			int currentMedal = Mathf.Max(minMedals, totalMedalsEarnedOnLevel);
			float finalMedalPercentage = levelData.GetCurrentMedalPercentage(Application.loadedLevel, totalScore, currentMedal, gameMode);
			medalDisplay.SetDisplayMedalsTarget(currentMedal, finalMedalPercentage);
		}
		
		if (!hurryTally) {
			yield return new WaitForSeconds(betweenItemTallyDelay);
		}
				
		if (totalScore > highscore) {
			if (highscoreGUI != null) {
				highscoreGUI.text = totalScore.ToString();
			}

			if (highscoreBlinkerParameters != null) {
				highscoreBlinkerParameters.StartBlink();
			}

			if (newHighScoreSound != null && audio != null) {
				audio.PlayOneShot(newHighScoreSound);
			}

			// report new high score achievement
			InGameAchievementManager.ReportAchievement("new_high_score", 1);
		}
		
		UpdateAggregateRankAndScore();

		tallyGoingAndNotRankUpdated = false;
		
		// get online scores
		LeaderboardManager.GetInstance().RetrieveOnlineScoresForPlayer(Application.loadedLevel, gameMode);


		if (gameMode == GameModes.Story) {
			// report story completion achievements
			string achievementID = "banana_boat";
			int chapterIndex = levelData.GetChapterIndex(Application.loadedLevel);
			if (chapterIndex == 1) {
				achievementID = "city_slicker";
			}
			else if (chapterIndex == 2) {
				achievementID = "golden_shower";
			}
			InGameAchievementManager.ReportAchievement(achievementID, levelData.GetChapterMedalEarnedCount(levelData.GetChapterIndex(Application.loadedLevel), gameMode));
		}
		else if (gameMode == GameModes.Arcade) {
			InGameAchievementManager.ReportAchievement("addict", 1);
		}
		else if (gameMode == GameModes.Timebomb) {
			InGameAchievementManager.ReportAchievement("timebomber", 1);
		}
		
		// Awards 10 coins per full 10000 points using integer division, so 25000 gives 10 × 2 = 20
		// and anything below 10000 gives none.
		if (totalScore >= 10000 && !coinsSpawned) {
		
			yield return new WaitForSeconds(0.3f);
			
			coinsSpawned = true;
			
			GameObject coinsRewardInstance = ObjectPoolManager.InstantiatePooled(mayhemCoinsBonus, mayhenCoinBonusSpawn.position, mayhenCoinBonusSpawn.rotation);
			BonusCoinsRewardCallout bonusCoins = coinsRewardInstance.GetComponent<BonusCoinsRewardCallout>();
			bonusCoins.Initialise(10 * (totalScore / 10000), false);
			
			yield return new WaitForSeconds(0.5f);

			bonusCoins.Spawn(mayhenCoinsSpawn);
			
			coinsRewardInstance.audio.PlayOneShot(coinsManySound);
			
			yield return new WaitForSeconds(0.7f);
		}

		yield return new WaitForSeconds(0.5f);
		SaveGameManager.Trigger(SaveGameManager.onLevelEndedEvent, true);

		if (notificationManager != null) {
			// Waits for any notification still on screen before ending the tally.
			yield return new WaitForSeconds(notificationManager.GetDisplayTimeLeft());
		}
		
		// From here on, a menu transition no longer restarts the tally.
		tallyGoing = false;
		tallySuspended = false;

		GameModeManager.ResetMode();
		
		GameObject playerObject  = CachedUniqueTagObjectMap.GetObject("Player");

		Health playerHealth = null;
		if (playerObject != null) {
			playerHealth = playerObject.GetComponent<Health>();
		}		
		
		// Reports the mission as accomplished only if a Player object exists and its Health says
		// it is alive.
		if (playerHealth != null && playerHealth.Alive()) {
			AnalyticsHelper.ReportMissionEvent(Application.loadedLevel, AnalyticsHelper.Condition.Accomplished);
		}

		for (int i = 0; i < enableElements.Length; i++) {
			UIElement element = enableElements[i];
			if (element != null) {
				element.Enable();
			}
		}
		
		if (GameModeManager.GetGameMode() == GameModes.Story) {

			Dictionary<string, object> eventData = new Dictionary<string, object>();
			eventData.Add("medalTotalCount", PersistantLevelDataManager.GetInstance().GetModeMedalEarnedCount(GameModeManager.GetGameMode()));
			eventData.Add("medal1Count", PersistantLevelDataManager.GetInstance().GetModeMedalIndexEarnedCount(GameModeManager.GetGameMode(), 0));
			eventData.Add("medal2Count", PersistantLevelDataManager.GetInstance().GetModeMedalIndexEarnedCount(GameModeManager.GetGameMode(), 1));
			eventData.Add("medal3Count", PersistantLevelDataManager.GetInstance().GetModeMedalIndexEarnedCount(GameModeManager.GetGameMode(), 2));
			
			UnityAnalytics.CustomEvent("medalsEarned", eventData);
		}

		Dictionary<string, object> achievementsEventData = new Dictionary<string, object>();
		// The count excludes achievements in the Objective category.
		achievementsEventData.Add("achievementsCompleted", InGameAchievementManager.GetInstance().GetAchievementCompletedCount(InGameAchievement.AchievementCategory.All, InGameAchievement.AchievementType.All) - InGameAchievementManager.GetInstance().GetAchievementCompletedCount(InGameAchievement.AchievementCategory.Objective, InGameAchievement.AchievementType.All));
		
		UnityAnalytics.CustomEvent("achievementsCompleted", achievementsEventData);

		Dictionary<string, object> inventoryEventData = new Dictionary<string, object>();
		inventoryEventData.Add("coins", Wallet.GetCoins());
		inventoryEventData.Add("coinMint", Store.GetStoreItem("coin_mint").GetOwned());
		inventoryEventData.Add("weapons", Store.GetTotalOwned(StoreItem.Category.Weapons));
		inventoryEventData.Add("clothes", Store.GetTotalOwned(StoreItem.Category.Clothes));
		inventoryEventData.Add("realWorldValue", Store.RealWorldUserValue);
		
		UnityAnalytics.CustomEvent("inventory", inventoryEventData);
	}
	
	private int animatiedScore = 0;
	private bool tallySuspended = false;

	void Update() {
		// Input hurries the tally while it is going.
		if (InputManager.inputData.Count >= 1 && tallyGoing) {
			// The flag stays set until the next TallyScore and only shortens the waits reached
			// after it is set.
			hurryTally = true;
		}		
	}
	
	/// <summary>
	/// Re-reads the aggregate values and blinks each one that improved. The rank is replaced only
	/// by a smaller positive number or by a first positive one, so 12 → 9 updates while 12 → 0 is
	/// ignored. The score is replaced only when it is higher.
	/// </summary>
	private void UpdateAggregateRankAndScore() {

		if (levelData == null) {
			levelData = PersistantLevelDataManager.GetInstance();
		}
		if (levelData == null) {
			return;
		}

		int currentAggregateScore = levelData.GetAggregateScore(Application.loadedLevel, GameModeManager.GetGameMode());
		
		string currentAggregateRankString = string.Empty;
		
		int currentAggregateRank = levelData.GetAggregateRank(Application.loadedLevel, GameModeManager.GetGameMode(), out currentAggregateRankString);
		
		if ((currentAggregateRank < aggregateRank && currentAggregateRank > 0) || (aggregateRank < 0 && currentAggregateRank > 0)) {
			aggregateRank = currentAggregateRank;
			
			if (aggregateRankingGUI != null) {
				aggregateRankingGUI.text = currentAggregateRankString;
			}

			if (aggregateRankingBlinkerParameters != null) {
				aggregateRankingBlinkerParameters.StartBlink();
			}
		}
		
		if (currentAggregateScore > aggregateScore) {
			aggregateScore = currentAggregateScore;
			if (aggregateScoreGUI != null) {
				aggregateScoreGUI.text = currentAggregateScore.ToString();
			}
			if (aggregateScoreBlinkerParameters != null) {
				aggregateScoreBlinkerParameters.StartBlink();
			}
		}
	}
	
	/// <summary>
	/// Ignored until the tally has done its own rank refresh.
	/// </summary>
	private void OnPlayerRankUpdated(LeaderboardScore leaderboardScore) {
		if (tallyGoingAndNotRankUpdated) {
			return;
		}
		
		UpdateAggregateRankAndScore();
	}
}
