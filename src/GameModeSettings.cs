/*
 * Serializable per-mode configuration that GameModeManager stores in an array and looks up by the
 * mode's enum value. It covers tally screens, continues, drops, level layout, scoring and
 * leaderboard names.
 */
using System;
using UnityEngine;

[Serializable]
public class GameModeSettings
{
	public enum TallyScreenEvent
	{
		LevelEnd,
		OnDeath
	}
	
	public enum TallyScreenType
	{
		Medal,
		Score
	}
	
	public enum LevelsType
	{
		Standard,
		Arcade,
		Arena
	}

	public enum ScoringType
	{
		Standard,
		Accuracy
	}
	
	public GameModes mode;
	public TallyScreenEvent tallyScreenEvent;
	/// <summary>
	/// Medal sends a player who gives up to the mission failed screen; Score, the default, sends
	/// them to the score tally.
	/// </summary>
	public TallyScreenType tallyScreenType = TallyScreenType.Score;
	public Boolean enableContinues = true;
	public Boolean enableArmourDrops = true;
	public LevelsType levels;
	public ScoringType scoringType;
	public String displayName = "Story";
	public String displayNameLower = "Story";
	public String modeLeaderboardID = String.Empty;
	public String modeLeaderboardSuffix = String.Empty;
	public Boolean increaseDifficulty;
	public Boolean buyContinues;
	public Boolean weaponDrops;
}
