/// <summary>
/// Contract for an achievements backend: reporting progress, resetting, viewing and fetching a
/// player's online state.
/// </summary>
interface Achievements
{
	void OnEnable();
	void OnDisable();
	void ReportAchievement(string achievementID, float percentage, bool notification);
	bool Available();
	void ViewAchievements();
	void RetrieveOnlineAchievementsForPlayer();
	void ResetAll();
}
