/*
 * Singleton that connects the game to the platform game service for leaderboards and achievements.
 * Initialise must be called once to build the service wrappers with the current platform's id
 * maps, subscribe to authentication changes and request sign-in; until then the leaderboard and
 * achievement calls return early. Scores for the signed-in player arrive through
 * OnScoresForPlayerLoaded or OnScoreForPlayerLoaded and are cached per leaderboard id in
 * playerRankings, which the score and rank queries read. An authentication change empties that
 * cache and requests the player's scores and achievements again, and score reports are saved on
 * pause and on quit.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


/// <summary>
/// Snapshot of one player's entry on one leaderboard; being a struct, each read from the rankings
/// dictionary hands out a copy.
/// </summary>
public struct LeaderboardScore
{
	public string leaderboardId;
	public string formattedValue;
	public int value;
	public DateTime date;
	public string playerId;

	public int rank;
	public bool isFriend;
	public string alias;

	public override string ToString()
	{
		return "LeaderboardScore: leaderboardId: " + leaderboardId + " formattedValue: " + formattedValue + " value: " + value + " date " + date + " playerId " + playerId 
			+ " rank " + rank + " isFriend " + isFriend + " alias " + alias;
	}
}

public class LeaderboardManager : MonoBehaviour
{
	/// <summary>
	/// First LeaderboardManager to wake; later copies never replace it, and their pause and quit
	/// handlers return early.
	/// </summary>
	static LeaderboardManager instance;

	public PersistantLevelDataManager levelData;

	/// <summary>
	/// Current player's latest score per leaderboard id; a missing key means nothing has been
	/// loaded for that board yet.
	/// </summary>
	Dictionary<string, LeaderboardScore> playerRankings = new Dictionary<string, LeaderboardScore>();
	Leaderboards leaderboards = null;
	Achievements achievements = null;

	public IDMapStringString     gameCenterLeaderboardIDs;
	public IDMapStringString     gameCircleLeaderboardIDs;
	public IDMapStringString     steamLeaderboardIDs;
	public IDMapStringString     gameCenterAchievementIDs;
	public IDMapStringString     gameCircleAchievementIDs;
	public IDMapStringString     steamAchievementIDs;

	public string rankingOfflineText = "OFFLINE";
	public string rankingNotRankedText = "NOT RANKED";

	bool debugLeaderboards = false;
	bool debugAchievements = false;

	public static LeaderboardManager GetInstance()
	{
		return instance;
	}

	/// <summary>
	/// Raised with the stored score each time a score for the current player is cached.
	/// </summary>
	public static System.Action<LeaderboardScore> onScoreForPlayerUpdated;

	public static void SubmitOnlineScore(int levelIndex, GameModes gameMode)
	{
		if (instance != null)
			instance.SubmitOnlineScoreInternal(levelIndex, gameMode);
	}

	public static int GetOnlineModeScore(GameModes gameMode)
	{
		if (instance != null)
			return instance.GetOnlineModeScoreInternal(gameMode);
		// Callers get -1 only when no manager exists; a live manager returns 0 for a score it has
		// not cached.
		return -1;
	}

	public static int GetModeRank(GameModes gameMode, out string rankFormatted)
	{
		if (instance != null)
			return instance.GetModeRankInternal(gameMode, out rankFormatted);
		rankFormatted = string.Empty;
		return -1;
	}

	public static int GetOnlineChapterScore(int levelIndex, GameModes gameMode)
	{
		if (instance != null)
			return instance.GetOnlineChapterScoreInternal(levelIndex, gameMode);
		return -1;
	}

	public static int GetChapterRankForLevel(int levelIndex, GameModes gameMode, out string rankFormatted)
	{
		if (instance != null)
			return instance.GetChapterRankForLevelInternal(levelIndex, gameMode, out rankFormatted);
		rankFormatted = string.Empty;
		return -1;
	}

	/// <summary>
	/// Instance method that still routes through the singleton, so calling it on a copy that never
	/// registered resets through the first manager.
	/// </summary>
	public void ResetAchievements()
	{
		if (instance != null)
			instance.ResetAchievementsInternal();
	}

	bool LeaderboardsAvailable()
	{
		// Leaderboards count as usable only after Initialise has created the wrapper and while the
		// service reports itself available.
		return leaderboards != null && leaderboards.Available();
	}

	void Awake()
	{
		// Keeps the first instance; a second manager returns here without touching instance.
		if (instance != null)
			return;

		leaderboards = null;

		instance = this;
	}

	void OnDestroy()
	{
		GameService.authenticationChangedEvent -= OnAuthenticationChanged;
	}

	public void Initialise()
	{
		// DontDestroyOnLoad keeps the manager and its cached rankings alive across scene loads.
		DontDestroyOnLoad(gameObject);

		leaderboards = new LeaderboardsGameService(this, PlatformIDMap(gameCenterLeaderboardIDs, gameCircleLeaderboardIDs, steamLeaderboardIDs));
		achievements = new AchievementsGameService(PlatformIDMap(gameCenterAchievementIDs, gameCircleAchievementIDs, steamAchievementIDs));
		// Subscribing before Authenticate means an authentication change raised by that call still
		// reaches the handler; OnDestroy removes it.
		GameService.authenticationChangedEvent += OnAuthenticationChanged;
		Authenticate();
	}

	/// <summary>
	/// The id map of the platform built for; the others keep the game's ids.
	/// </summary>
	IDMapStringString PlatformIDMap(IDMapStringString gameCenterIDs, IDMapStringString gameCircleIDs, IDMapStringString steamIDs)
	{
		if (Platforms.platform == Platform.iOS)
			return gameCenterIDs;
		if (Platforms.platform == Platform.Amazon)
			return gameCircleIDs;
		if (Platforms.platform == Platform.Steam)
			return steamIDs;
		return null;
	}

	void OnApplicationPause(bool pause)
	{
		if (!LeaderboardsAvailable())
			return;

		if (instance != null && instance != this)
			return;

		// Score reports are saved when the app goes to the background, not when it resumes.
		if (pause)
			leaderboards.SaveScoreReports();
	}

	void OnApplicationQuit()
    {
		if (!LeaderboardsAvailable())
			return;

		if (instance != null && instance != this)
			return;

		if (leaderboards == null)
			return;

		leaderboards.SaveScoreReports();
    }

	public void Authenticate()
    {
		GameService.authenticate();
    }

	public bool Authenticated()
	{
		return GameService.isAuthenticated();
	}

    public void ViewLeaderboards()
	{
		if (debugLeaderboards)
			Debug.Log("LeaderboardManager.ViewLeaderboards");

		if (leaderboards == null)
			return;

		// Sign-in is only requested here; the view opens straight away without waiting for the
		// result.
		if (!Authenticated())
			Authenticate();

		leaderboards.ViewLeaderboards();
	}

	public void ViewLeaderboardsForCurrentLevel()
	{
		if (!Authenticated())
			Authenticate();

		if (!LeaderboardsAvailable())
			return;

		GameModes gameMode = GameModeManager.GetGameMode();

		string leaderboardID = string.Empty;
		// Story and Survival show the chapter board of the loaded scene index; Timebomb and Arcade
		// show their mode board; any other mode leaves the id empty.
		if (gameMode == GameModes.Story || gameMode == GameModes.Survival)
			leaderboardID = levelData.GetChapterScoreLeaderboardID(Application.loadedLevel, gameMode);
		else if (gameMode == GameModes.Timebomb || gameMode == GameModes.Arcade)
			leaderboardID = GameModeManager.GetModeLeaderboardID(gameMode);

		leaderboards.ViewLeaderboard(leaderboardID);
	}

	public void SubmitOnlineScoreInternal(int levelIndex, GameModes gameMode)
	{
		if (LeaderboardsAvailable())
		{
			// Submit score to leaderboard
			int chapterScore = levelData.GetLocalChapterScoreLevelIndex(levelIndex, gameMode);
			int modeScore = levelData.GetLocalModeScore(gameMode);
			int overAllScore = levelData.GetLocalTotalScore();

			// Each submission reports two scores: the chapter board for Story and Survival or else
			// the mode board, and then the overall total board.
			if (gameMode == GameModes.Story || gameMode == GameModes.Survival)
				leaderboards.ReportScore(chapterScore, levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode));
			else
				leaderboards.ReportScore(modeScore, GameModeManager.GetModeLeaderboardID(gameMode));

			leaderboards.ReportScore(overAllScore, levelData.overallLeaderboardID);
		}
	}

	string GetCurrentPlayerID()
	{
		return GameService.playerIdentifier();
	}

	public void OnScoresForPlayerLoaded(List<LeaderboardScore> leaderboardScores)
	{
		// The player id is read once and used to filter the whole batch.
		string currentPlayerIdentifier = GetCurrentPlayerID();

		if (leaderboardScores != null && leaderboardScores.Count > 0)
		{
			for (int i=0; i<leaderboardScores.Count; ++i)
				OnScoreForPlayerLoaded(currentPlayerIdentifier, leaderboardScores[i]);
		}
	}

	public void OnScoreForPlayerLoaded(LeaderboardScore leaderboardScore)
	{
		OnScoreForPlayerLoaded(GetCurrentPlayerID(), leaderboardScore);
	}

	public void OnScoreForPlayerLoaded(string currentPlayer, LeaderboardScore leaderboardScore)
	{
		// Scores whose playerId differs from the given player are dropped; a later score for the
		// same leaderboard id replaces the earlier one.
		if (leaderboardScore.playerId != currentPlayer)
			return;

		if (debugLeaderboards)
			Debug.Log(leaderboardScore.ToString());
		playerRankings[leaderboardScore.leaderboardId] = leaderboardScore;

		if (onScoreForPlayerUpdated != null)
			onScoreForPlayerUpdated(playerRankings[leaderboardScore.leaderboardId]);
	}

	public void RetrieveOnlineScoresForPlayer()
	{
		if (LeaderboardsAvailable())
			leaderboards.RetrieveOnlineScoresForPlayer();
	}

	public void RetrieveOnlineScoresForPlayer(int levelIndex, GameModes gameMode)
	{
		if (LeaderboardsAvailable())
		{
			// Standard level sets use the chapter board, others the mode board.
			if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
				leaderboards.RetrieveOnlineScores(levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode));
			else
				leaderboards.RetrieveOnlineScores(GameModeManager.GetModeLeaderboardID(gameMode));
		}
	}

	void OnAuthenticationChanged(string currentPlayerIdentifier)
	{
		// Cached rankings belong to the previous player, so they are dropped before new ones are
		// requested.
		playerRankings.Clear();

		if (LeaderboardsAvailable())
			leaderboards.RetrieveOnlineScoresForPlayer();

		if (debugAchievements)
			Debug.Log("OnAuthenticationChanged() currentPlayerIdentifier: " + currentPlayerIdentifier);

		if (AchievementsAvailable())
			achievements.RetrieveOnlineAchievementsForPlayer();
	}

	int GetOnlineModeScoreInternal(GameModes gameMode)
	{
		string leaderboardID = GameModeManager.GetModeLeaderboardID(gameMode);
		// Stays 0 when the mode board has no cached score for the player.
		int onlineModeScore = 0;
		if (playerRankings.ContainsKey(leaderboardID))
			onlineModeScore = playerRankings[leaderboardID].value;
		return onlineModeScore;
	}

	int GetModeRankInternal(GameModes gameMode, out string rankFormatted)
	{
		string leaderboardID = GameModeManager.GetModeLeaderboardID(gameMode);
		// Worked cases: a cached rank of 12 gives 12 and "12"; no cached entry while leaderboards
		// are available gives -1 and rankingNotRankedText; no entry and no leaderboards gives -1
		// and rankingOfflineText.
		if (playerRankings.ContainsKey(leaderboardID))
		{
			LeaderboardScore score = playerRankings[leaderboardID];
			rankFormatted = score.rank.ToString();
			return playerRankings[leaderboardID].rank;
		}
		else if (LeaderboardsAvailable()) {
			rankFormatted = rankingNotRankedText;
		} 
		else {
			rankFormatted = rankingOfflineText;
		}
		return -1;
	}

	int GetOnlineChapterScoreInternal(int levelIndex, GameModes gameMode)
	{
		string leaderboardID = levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode);
		int onlineChapterScore = 0;
		if (playerRankings.ContainsKey(leaderboardID))
			onlineChapterScore = playerRankings[leaderboardID].value;

		return onlineChapterScore;
	}

	int GetChapterRankForLevelInternal(int levelIndex, GameModes gameMode, out string rankFormatted)
	{
		// Same three outcomes as GetModeRankInternal, but keyed by the chapter board of the given
		// level and mode.
		string leaderboardID = levelData.GetChapterScoreLeaderboardID(levelIndex, gameMode);
		if (playerRankings.ContainsKey(leaderboardID))
		{
			LeaderboardScore score = playerRankings[leaderboardID];
			rankFormatted = score.rank.ToString();
			return playerRankings[leaderboardID].rank;
		}
		else if (LeaderboardsAvailable()) {
			rankFormatted = rankingNotRankedText;
		}
		else {
			rankFormatted = rankingOfflineText;
		}
		return -1;
	}

	public static void RetrieveOnlineAchievementsForPlayer()
	{
		if (instance != null)
			if (instance.AchievementsAvailable())
				instance.achievements.RetrieveOnlineAchievementsForPlayer();
	}

	public static void ReportAchievement(string achievementID, float completion, bool notification)
	{
		if (instance != null)
			instance.ReportAchievementInternal(achievementID, completion, notification);
	}

	void ReportAchievementInternal(string achievementID, float completion, bool notification)
	{
		if (debugAchievements)
			Debug.Log("ReportAchievementInternal() achievementID: " + achievementID + " completion: " + completion);
		// The completion value goes to the service unchanged; when achievements are unavailable
		// the report is dropped, not kept for later.
		if (AchievementsAvailable())
			achievements.ReportAchievement(achievementID, completion, notification);
		else if (debugAchievements)
			Debug.Log("ReportAchievementInternal(): AchievementsAvailable() == false");
	}

	bool AchievementsAvailable()
	{
		if (achievements == null)
		{
			if (debugAchievements)
				Debug.Log("AchievementsAvailable() achievements == null");
			return false;
		}
		return achievements.Available();
	}

	public void ViewAchievements()
	{
		if (achievements == null)
			return;

		if (!Authenticated())
			Authenticate();

		achievements.ViewAchievements();
	}

	void ResetAchievementsInternal()
	{
		// Sign-in is requested but not awaited before ResetAll runs.
		if (!Authenticated())
			Authenticate();

		if (achievements != null)
			achievements.ResetAll();
	}
}
