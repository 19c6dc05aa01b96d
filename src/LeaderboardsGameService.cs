using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Leaderboards on the online game service, with board ids through the platform's id map (without
/// one the game's ids are used). Scores reported while no player is signed in wait until one is;
/// SaveScoreReports keeps them for the next run.
/// </summary>
class LeaderboardsGameService : Leaderboards
{
	const string SCORE_REPORTS_KEY = "LEADERBOARD_SCORE_REPORTS";

	LeaderboardManager leaderboardManager;
	IDMapStringString idMap;
	/// <summary>
	/// Each waiting report as the mapped board id and the score, tab separated.
	/// </summary>
	List<string> scoreReports = new List<string>();

	public LeaderboardsGameService(LeaderboardManager manager, IDMapStringString leaderboardIDMap)
	{
		leaderboardManager = manager;
		idMap = leaderboardIDMap;

		string savedReports = PlayerPrefs.GetString(SCORE_REPORTS_KEY);
		if (savedReports != string.Empty)
			scoreReports.AddRange(savedReports.Split('\n'));
	}

	/// <summary>
	/// The service can be reached while the device is online.
	/// </summary>
	public bool Available()
	{
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	public void SaveScoreReports()
	{
		PlayerPrefs.SetString(SCORE_REPORTS_KEY, string.Join("\n", scoreReports.ToArray()));
		PlayerPrefs.Save();
	}

	public void ViewLeaderboards()
	{
		GameService.showLeaderboard(string.Empty);
	}

	public void ViewLeaderboard(string leaderboardID)
	{
		GameService.showLeaderboard(MappedID(leaderboardID));
	}

	public void ReportScore(int score, string leaderboardID)
	{
		scoreReports.Add(MappedID(leaderboardID) + "\t" + score);
		SendScoreReports();
	}

	/// <summary>
	/// Sends the waiting reports first, so the scores loaded include them.
	/// </summary>
	public void RetrieveOnlineScoresForPlayer()
	{
		SendScoreReports();
		GameService.loadPlayerScores(ScoresLoaded);
	}

	public void RetrieveOnlineScores(string leaderboardID)
	{
		GameService.loadScores(MappedID(leaderboardID), ScoresLoaded);
	}

	void SendScoreReports()
	{
		if (!GameService.isAuthenticated())
			return;

		for (int i = 0; i < scoreReports.Count; i++)
		{
			string[] report = scoreReports[i].Split('\t');
			GameService.reportScore(report[0], long.Parse(report[1]));
		}
		scoreReports.Clear();
	}

	/// <summary>
	/// LeaderboardManager keeps only the current player's entries.
	/// </summary>
	void ScoresLoaded(List<GameServiceScore> serviceScores)
	{
		List<LeaderboardScore> scores = new List<LeaderboardScore>(serviceScores.Count);
		for (int i = 0; i < serviceScores.Count; i++)
		{
			LeaderboardScore score = new LeaderboardScore();
			score.leaderboardId = idMap != null ? idMap.GetGameIDFromMappedID(serviceScores[i].leaderboardId) : serviceScores[i].leaderboardId;
			score.value = (int)serviceScores[i].value;
			score.formattedValue = score.value.ToString("#,##0");
			score.date = serviceScores[i].date;
			score.playerId = serviceScores[i].playerId;
			score.rank = serviceScores[i].rank;
			score.alias = serviceScores[i].alias;
			scores.Add(score);
		}
		leaderboardManager.OnScoresForPlayerLoaded(scores);
	}

	string MappedID(string leaderboardID)
	{
		return idMap != null ? idMap.GetMappedIDFromGameID(leaderboardID) : leaderboardID;
	}
}
