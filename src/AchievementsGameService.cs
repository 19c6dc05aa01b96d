using System.Collections.Generic;

/// <summary>
/// Achievements on the online game service, with ids through the platform's id map (without one
/// the game's ids are used). Completion the service already holds for the player is not sent again.
/// </summary>
class AchievementsGameService : Achievements
{
	IDMapStringString idMap;
	Dictionary<string, float> onlineAchievements = new Dictionary<string, float>();

	public AchievementsGameService(IDMapStringString achievementIDMap)
	{
		idMap = achievementIDMap;
	}

	/// <summary>
	/// The service answers through the calls' own callbacks, so there is nothing to listen to.
	/// </summary>
	public void OnEnable()
	{
	}

	public void OnDisable()
	{
	}

	public void ReportAchievement(string achievementID, float percentage, bool notification)
	{
		string mappedID = idMap != null ? idMap.GetMappedIDFromGameID(achievementID) : achievementID;
		if (onlineAchievements.ContainsKey(mappedID) && onlineAchievements[mappedID] >= percentage)
			return;

		onlineAchievements[mappedID] = percentage;
		GameService.reportAchievement(mappedID, percentage, notification);
	}

	/// <summary>
	/// Achievements are reported only for a signed-in player.
	/// </summary>
	public bool Available()
	{
		return GameService.isAuthenticated();
	}

	public void ViewAchievements()
	{
		GameService.showAchievements();
	}

	public void RetrieveOnlineAchievementsForPlayer()
	{
		GameService.loadAchievements(loaded => onlineAchievements = loaded);
	}

	public void ResetAll()
	{
		onlineAchievements.Clear();
		GameService.resetAchievements();
	}
}
