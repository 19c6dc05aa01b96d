/// <summary>
/// Per-platform leaderboard back end. Scores loaded for the player go back to LeaderboardManager.
/// </summary>
interface Leaderboards
{
	bool Available();
	void SaveScoreReports();
	void ViewLeaderboards();
	void ViewLeaderboard(string leaderboardID);
	void ReportScore(int score, string leaderboardID);
	void RetrieveOnlineScoresForPlayer();
	void RetrieveOnlineScores(string leaderboardID);
}
