/*
 * Holds one level's designer settings (scene index, display name, medal score thresholds, mode
 * flags, music and tally headings) and answers medal and leaderboard queries from them. Story mode
 * reads medalAwardValues and Precision reads precisionAwardValues; other modes give zero or false.
 * Each threshold array is expected in ascending order, and a medal counts as earned only when the
 * score is strictly above its threshold. Initialise fills defaults for unset values and should run
 * before any lookups.
 */
using UnityEngine;

/// <summary>
/// Level data. Stores all the data about a level.
/// This data is loaded from the PersistantLevelData Table.
/// </summary>
public class LevelData : MonoBehaviour
{
	/// <summary>
	/// Zero is treated as "unset" by Initialise, which turns it into int.MaxValue.
	/// </summary>
	private int sceneIndex = default(int);
    public string levelID;
    public string displayName;
	private string chapterScoreLeaderboardID = string.Empty;
	private string levelScoreLeaderboardID = string.Empty;
	
	public int[] medalAwardValues;
	public int[] precisionAwardValues;
	
	public bool isInTimebombMode = false;
	public bool isInArcadeMode = true;
	public bool isBriefing = false;
	
	public float musicPlayTime = -1f;
	public AudioClip themeMusicLoop;
	public AudioClip ambientSound;
	
	public MissionLocation missionLocation;
	public string tallyScreenHeadingTop = string.Empty;
	public string tallyScreenHeadingBottom = string.Empty;
	
	public bool fadeOnStartIfDefaultTrackPlaying = true;
	
	public int SceneIndex 
	{ 
		get
		{
			return sceneIndex;
		}
		set
		{
			sceneIndex = value;
		}
	}
	
	public void SetChapterScoreLeaderboardID(string leaderboardID)
	{
		chapterScoreLeaderboardID = leaderboardID;
	}
	
	public void SetLevelScoreLeaderboardID(string leaderboardID)
	{
		levelScoreLeaderboardID = leaderboardID;
	}
	
	public string GetChapterLeaderboardID(GameModes gameMode)
	{
		// Until the setter runs, the base is empty and the result is only the mode suffix.
		return chapterScoreLeaderboardID + GameModeManager.GetModeLeaderboardSuffix(gameMode);
	}
	
	public string GetLevelScoreLeaderboardID(GameModes gameMode)
	{
		return levelScoreLeaderboardID + GameModeManager.GetModeLeaderboardSuffix(gameMode);
	}
	
	public float GetCurrentMedalPercentage(int score, int currentMedal, GameModes gameMode)
	{
		int[] medalAward = null;
		// Modes listed here as returning 0 have no progress bar; a mode not listed at all, such as
		// None, leaves the array null and also gives 0.
		switch (gameMode)
		{
			case GameModes.Story:
				medalAward = medalAwardValues;
				break;
			case GameModes.Arcade:
			case GameModes.Survival:
			case GameModes.Timebomb:
				return 0;
			case GameModes.Precision:
				medalAward = precisionAwardValues;
				break;
		}
		
		//no mode specific data
		if (medalAward == null)
		{
			return 0f;	
		}
		
		//no medal data for this breifing
		if (medalAward.Length <= currentMedal)
		{
			return 0f;	
		}
		
		//got the best medal already!
		if (score > medalAward[currentMedal])
		{
			// The test is strictly greater, so a score equal to the threshold falls through and
			// InverseLerp still returns 1.
			return 1f;	
		}
		
		//default to either zero or last medal boundary (for the highest shown medal)
		int lowerBound = 0;		
		if (currentMedal >= 1)
		{
			lowerBound = medalAward[currentMedal - 1];
		}
		
		// InverseLerp gives 0..1, as the branch above does. E.g. thresholds {0,499,999}, medal 2,
		// score 749 gives 0.5.
		return Mathf.InverseLerp(lowerBound, medalAward[currentMedal], score);
	}
	
	public int GetMedalEarnedCount(int score, GameModes gameMode)
	{
		// Counts the thresholds beaten from the start, stopping at the first one missed. For
		// example, {0, 499, 999} with a score of 600 gives 2, because 600 > 0 and 600 > 499 but
		// 600 ≤ 999.
		int count = 0;
		int[] medalAward = null;
		// Survival and Timebomb are not listed here, so they leave the array null and give 0.
		switch (gameMode)
		{
			case GameModes.Story:
				medalAward = medalAwardValues;
				break;
			case GameModes.Arcade:
				return 0;
			case GameModes.Precision:
				medalAward = precisionAwardValues;
				break;
		}
		
		//no mode specific data
		if (medalAward == null)
		{
			return 0;	
		}
		for (int i = 0; i < medalAward.Length; i++)
		{
			if (score > medalAward[i])
			{
				count++;
			}
			else
			{
				break;
			}
		}
		
		return count;
	}
	
	public bool GetMedalIndexEarned(int score, GameModes gameMode, int medalIndex)
	{
		int[] medalAward = null;
		switch (gameMode)
		{
			case GameModes.Story:
				medalAward = medalAwardValues;
				break;
			case GameModes.Arcade:
				return false;
			case GameModes.Precision:
				medalAward = precisionAwardValues;
				break;
		}
		
		//no mode specific data
		if (medalAward == null)
		{
			return false;	
		}
		// An index past the end of the array means there is no such medal, so it is not earned.
		if (medalAward.Length > medalIndex)
		{
			return (score > medalAward[medalIndex]);
		}
		else
		{
			return false;
		}
	}
	
	public int GetMaxMedals(GameModes gameMode)
	{
		switch (gameMode)
		{
			case GameModes.Story:
				// Unlike the other queries, these read Length with no null check; Initialise
				// supplies a default only for medalAwardValues.
				return medalAwardValues.Length;
			case GameModes.Arcade:
				return 0;
			case GameModes.Precision:
				return precisionAwardValues.Length;
			default:
				return 0;
		}
	}
			
	public void Initialise()
	{
        if (sceneIndex == default(int))
		{
			sceneIndex = int.MaxValue;	
		}

        // Only an exact empty string is replaced; a null name stays null.
        if (displayName == string.Empty)
		{
			displayName = "Placeholder";	
		}

        if (medalAwardValues == null)
		{
			// Defaults to three medals. With these values, a score of 1 earns the first medal and
			// a score of 1000 earns all three.
			medalAwardValues = new int[3]{0, 499, 999};
		}
	}
}
