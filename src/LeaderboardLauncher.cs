/*
 * Entry points for UI buttons that open the platform leaderboard and achievement screens through
 * the LeaderboardManager singleton, telling the music controller first so it can react; every
 * method returns early when no manager existed at Start.
 */
using UnityEngine;

public class LeaderboardLauncher : MonoBehaviour
{
	private LeaderboardManager leaderboardManager;

	private MMMusicController musicController;

	void Start()
	{
		leaderboardManager = LeaderboardManager.GetInstance();
		// Assumes the audio controller singleton exists when Start runs; a missing music
		// controller among its children is tolerated by the null checks below.
		musicController = AudioControllerSingleton.GetInstance().GetComponentInChildren<MMMusicController>();
	}

	public void LaunchLeaderboardsForCurrentLevel()
	{
		if (leaderboardManager == null)
			return;

		if (musicController != null)
			musicController.LeaderboardsActivated(true);

		leaderboardManager.ViewLeaderboardsForCurrentLevel();
	}

	public void LaunchLeaderboards()
	{
		if (leaderboardManager == null)
			return;

		if (musicController != null)
			musicController.LeaderboardsActivated(true);

		leaderboardManager.ViewLeaderboards();
	}

	public void LaunchAchievements()
	{
		if (leaderboardManager == null)
			return;

		if (musicController != null)
			musicController.LeaderboardsActivated(true);

		leaderboardManager.ViewAchievements();
	}

	public void ResetAchievements()
	{
		if (leaderboardManager == null)
			return;

		leaderboardManager.ResetAchievements();
		InGameAchievementManager.ResetAllClearSaveData();
	}
}
