/*
 * Keeps per-level configuration (the LevelData children) and per-player progress (LevelSaveData),
 * and answers unlock, medal, score, heading and leaderboard queries against them. Awake gathers
 * the LevelData components and sorts them by object name. It gives each one its array position as
 * scene index, builds a parallel scores array and levelID lookup maps, and subscribes to
 * SaveGameManager events. Saving writes unlock flags to one shared file and, when the player is
 * authenticated, scores to a per-player file, each as tagged records passed through
 * CRCCheckManager; loading skips contents whose CRC equals the stored value and then raises
 * onLevelDataLoaded. Chapter arithmetic treats scene indices from firstLevelSceneIndex upward as
 * consecutive blocks of chapterLevelCount levels.
 */
using UnityEngine;
using System.IO;
using System;
using System.Linq;
using System.Collections.Generic;

public class PersistantLevelDataManager : MonoBehaviour
{
	private const int levelSaveVersionNumber = 1;
	/// <summary>
	/// Tag strings written before each level record and after the last one; the loaders switch on
	/// them to find record boundaries.
	/// </summary>
	private const string ID_LEVEL_ID = "ID_LEVEL_ID";
	private const string ID_LEVEL_DATA_END = "ID_LEVEL_DATA_END";
	
	/// <summary>
	/// Chapter layout: chapter c starts at scene index firstLevelSceneIndex + c *
	/// chapterLevelCount, so with these defaults chapter 1 covers scene indices 18 to 33.
	/// </summary>
	[HideInInspector]
	public int chapterLevelCount = 16;
	[HideInInspector]
	public int chapterCount = 3;
	[HideInInspector]
	public int firstLevelSceneIndex = 2;
	[HideInInspector]
	public int sceneIndexStart = 1;
	[HideInInspector]
	public string chapterLeaderboardNamePrefix = "chapter_";
	[HideInInspector]
	public string overallLeaderboardID = "overall_hero_rating";
	[HideInInspector]
	public string missionHeadingTopDefault = "MISSISON";
	[HideInInspector]
	public string missionHeadingBottomDefault = "ACCOMPLISHED";
	[HideInInspector]
	public string chapterHeadingBottomDefault = "COMPLETE";
	[HideInInspector]
	public string[] chapterNames;
	/// <summary>
	/// Unlock flags live in one file for every player, while scores go to a file named from the
	/// player ID followed by saveFileNamePostFix.
	/// </summary>
	private static string unlockedFileName = "unlocked.save";
	private static string saveFileNamePostFix = "scores.save";

	private bool debugSave = false;

	/// <summary>
	/// Parallel arrays: scores[i] belongs to levelData[i]. After ResetLevelData both use i as the
	/// scene index, so scores can also be indexed directly by scene index.
	/// </summary>
	private LevelData[] levelData;
	private LevelSaveData[] scores;
	
	[System.NonSerialized] //IMPORTANT - prevents the Dictionary from being deleted when this script is hot-loaded in the Editor. 
	private Dictionary<string, LevelData> levelIDLevelDataMap = new Dictionary<string, LevelData>(60);
	
	[System.NonSerialized] 
	private Dictionary<string, LevelSaveData> levelIDLevelSaveDataMap = new Dictionary<string, LevelSaveData>(60);
	
	/// <summary>
	/// Raised after each load that found a readable file, including loads that applied nothing
	/// because the CRC was unchanged.
	/// </summary>
	public static System.Action onLevelDataLoaded;
	
	
	private static PersistantLevelDataManager levelDataManagerInstance;
	
	public string[] chapterUnlockStoreItemIDs;
	/// <summary>
	/// When unlockAll is true, LevelUnlocked reports every level as open; in a debug build, setting
	/// testingUnlockables to false has the same effect.
	/// </summary>
	private bool unlockAll = false;
	private bool testingUnlockables = true;
	
	
	private static bool ignoreBasePath;
	public static bool IgnoreBasePath
	{
		get{ return ignoreBasePath; }
		set{ ignoreBasePath = value; }
	}


	/// <summary>
	/// CRCs for the unlock and score data; a load whose CRC equals the stored value is not
	/// re-applied, and the save paths pass these fields to CRCCheckManager by reference.
	/// </summary>
	private ulong loadedUnlockedCRC = 0;
	private ulong loadedScoresCRC = 0;
	/// <summary>
	/// Empty until PlayerIDChanged runs; score saving, deleting and loading are skipped while it is
	/// empty.
	/// </summary>
	private string authenticatedFileName = string.Empty;
	/// <summary>
	/// Looks the component up on the object tagged SceneTransferData only while no instance is
	/// cached; returns null if that object is absent.
	/// </summary>
	public static PersistantLevelDataManager GetInstance()
	{
		if( levelDataManagerInstance == null )
		{
			GameObject sceneTransferData = CachedUniqueTagObjectMap.GetObject("SceneTransferData");
			if( sceneTransferData != null )
				levelDataManagerInstance = sceneTransferData.GetComponent<PersistantLevelDataManager>();	
		}
		return levelDataManagerInstance;
	}

	/// <summary>
	/// Collects the scene indices of levels flagged for this mode, in the name-sorted LevelData
	/// order.
	/// </summary>
	public int[] GetTimebombLevels()
	{
		List<int> buffer = new List<int>(10);
		
		for( int i = 0; i < levelData.Length; ++i )
		{
			if( levelData[i].isInTimebombMode )
				buffer.Add( levelData[i].SceneIndex );		
		}
			
		return buffer.ToArray();	
	}
	
	
	public int[] GetArcadeLevels()
	{
		List<int> buffer = new List<int>(Application.levelCount);
		
		for( int i = 0; i < levelData.Length; ++i )
		{
			if( levelData[i].isInArcadeMode )
				buffer.Add( levelData[i].SceneIndex );		
		}
			
		return buffer.ToArray();	
	}
	
	

	/// <summary>
	/// Computed arithmetically without consulting LevelData; chapter 0 with the defaults gives 2
	/// through 17.
	/// </summary>
	public int[] GetChapterLevelIndices(int chapterIndex)
	{
		int[] indices = new int[this.chapterLevelCount];
		for (int i = 0; i < indices.Length; i++)
		{
			indices[i] = chapterIndex * this.chapterLevelCount + this.firstLevelSceneIndex + i;
		}
		return indices;
	}

	public string GetFullLevelName(int levelIndex)
	{
		// Linear search by scene index; an unmatched index yields a fixed placeholder string
		// rather than null.
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetFullLevelName() No LevelData found for LevelIndex " + levelIndex + ".");
			return "No Level Found";
		}
		return data.displayName;
	}

	/// <summary>
	/// A chapter counts as unlocked when its first level is, and LevelUnlocked decides that from
	/// the record of the level before it.
	/// </summary>
	public bool ChapterUnlocked(int chapterIndex)
	{
		int levelIndex = this.firstLevelSceneIndex + chapterIndex * this.chapterLevelCount;
		return LevelUnlocked(levelIndex);
	}

	public bool ChapterCompletelyUnlocked(int chapterIndex)
	{
		int fromIndex = this.firstLevelSceneIndex + chapterIndex * this.chapterLevelCount;
		int todex = fromIndex + this.chapterLevelCount;
		for (int i = fromIndex; i < todex; i++) {
			if ( !LevelUnlocked(i))
				return false;
		}
		return true;
	}
	
	
	/// <summary>
	/// Unlock state for a level is read from the previous level's record, so marking i-1 for every
	/// i in the chapter opens each of its levels; for chapter 0 with the defaults this marks scene
	/// indices 1 through 16.
	/// </summary>
	public void UnlockChapterCompletely(int chapterIndex)
	{
		int fromIndex = this.firstLevelSceneIndex + chapterIndex * this.chapterLevelCount;
		int todex = fromIndex + this.chapterLevelCount;
		for (int i = fromIndex; i < todex; i++) {
			UnlockLevel(i-1);
		}
	}
	
	
	/// <summary>
	/// Checks in order: global overrides, levels up to firstLevelSceneIndex, ownership of the
	/// chapter's store item, then the previous level's saved unlocked flag.
	/// </summary>
	public bool LevelUnlocked(int levelIndex)
	{
		if( unlockAll )
			return true;
		
		if( Debug.isDebugBuild && !testingUnlockables )
			return true;
		
		//first story level...it's always unlocked.
		if (levelIndex <= this.firstLevelSceneIndex)
			return true;
		
		int chapterIndex = GetChapterIndex(levelIndex);
		// Owning the chapter's store item opens every level in it; chapters past the end of the ID
		// list skip this check.
		if( chapterIndex < chapterUnlockStoreItemIDs.Length )
		{ 
			if( Store.GetItemOwned( chapterUnlockStoreItemIDs[chapterIndex] ) )
				return true;
		}
		
		
		//we have to find the data for the previous level since that's what gets unlocked.
		levelIndex = levelIndex - 1;
		// Example: level 5 is unlocked when the record for scene index 4 has its unlocked flag
		// set. ResetLevelData sets that flag for indices below firstLevelSceneIndex.
		LevelSaveData data = Array.Find( scores, ( LevelSaveData data ) => data.sceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
			return false;
		}
		
		return data.unlocked;
	}
	
	/// <summary>
	/// A level with no LevelData contributes 0, which the chapter and mode maximum sums rely on.
	/// </summary>
	public int GetMaxLevelMedalCount(int levelIndex, GameModes gameMode)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		return data.GetMaxMedals(gameMode);
	}
	
	/// <summary>
	/// Medal progress is computed by LevelData; a null level gives 0.
	/// </summary>
	public float GetCurrentMedalPercentage(LevelData level, int score, int currentMedal, GameModes gameMode)
	{
		if (level == null)
			return 0;
		return level.GetCurrentMedalPercentage(score, currentMedal, gameMode);
	}
	
	public float GetCurrentMedalPercentage(int levelIndex, int score, int currentMedal, GameModes gameMode)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0f;
		}
		return GetCurrentMedalPercentage(data, score, currentMedal, gameMode);
	}

	public int GetMedalEarnedCount(LevelData level, int score, GameModes gameMode)
	{
		if (level == null)
			return 0;
		return level.GetMedalEarnedCount(score, gameMode);
	}
	
	public bool GetMedalIndexEarned(LevelData level, int score, GameModes gameMode, int medalIndex)
	{
		if (level == null)
			return false;
		return level.GetMedalIndexEarned(score, gameMode, medalIndex);
	}
	
	
	public int GetMedalEarnedCount(int levelIndex, int score, GameModes gameMode)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		return GetMedalEarnedCount(data, score, gameMode);
	}

	/// <summary>
	/// Counts records whose Story highscore is positive, over every record including those below
	/// firstLevelSceneIndex.
	/// </summary>
	public int GetLevelsCompletedCount()
	{
		int completedCount = 0;
		for (int i = 0; i < this.scores.Length; i++)
		{
			if (this.scores[i].GetHighscore(GameModes.Story) > 0)
				completedCount++;
		}
		return completedCount;
	}
	
	/// <summary>
	/// Precedence: the level's own heading, then the chapter name for a chapter's last level, then
	/// the default text.
	/// </summary>
	public string GetHeadingTopText(int levelIndex)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data != null && data.tallyScreenHeadingTop != string.Empty)
			return data.tallyScreenHeadingTop;
		else if (IsLastLevelOfChapter(levelIndex))
			return GetChapterNameByLevelIndex(levelIndex);
		return this.missionHeadingTopDefault;
	}
	
	/// <summary>
	/// Same precedence as the top heading, with the chapter-complete default used for a chapter's
	/// last level.
	/// </summary>
	public string GetHeadingBottomText(int levelIndex)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data != null && data.tallyScreenHeadingBottom != string.Empty)
			return data.tallyScreenHeadingBottom;
		else if (IsLastLevelOfChapter(levelIndex))
			return chapterHeadingBottomDefault;
		return this.missionHeadingBottomDefault;
	}
	
	/// <summary>
	/// Needs both the saved record and the LevelData: the stored highscore for the mode is passed
	/// to the LevelData medal count.
	/// </summary>
	public int GetMedalEarnedCount(int levelIndex, GameModes gameMode)
	{
		LevelSaveData data = Array.Find( scores, ( LevelSaveData data ) => data.sceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		LevelData levelData = Array.Find( this.levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (levelData == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		
		return GetMedalEarnedCount(levelData, data.GetHighscore(gameMode), gameMode);	
	}
	
	/// <summary>
	/// Either lookup failing gives false, so levels without a save record or LevelData never count
	/// as having the medal.
	/// </summary>
	public bool GetMedalIndexEarned(int levelIndex, GameModes gameMode, int medalIndex)
	{
		LevelSaveData data = Array.Find( scores, ( LevelSaveData data ) => data.sceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
			return false;
		}
		
		LevelData levelData = Array.Find( this.levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (levelData == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No LevelData found for LevelIndex " + levelIndex + ".");
			return false;
		}
		
		return GetMedalIndexEarned(levelData, data.GetHighscore(gameMode), gameMode, medalIndex);
	}

	/// <summary>
	/// Returns an empty string when no level matches, so callers receive an empty leaderboard ID
	/// rather than null.
	/// </summary>
	public string GetChapterScoreLeaderboardID(int levelIndex, GameModes gameMode)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetScoreLeaderboardID() No LevelData found for LevelIndex " + levelIndex + ".");
			return string.Empty;
		}
		return data.GetChapterLeaderboardID(gameMode);
	}

	public string GetLevelScoreLeaderboardID(int levelIndex, GameModes gameMode)
	{
		LevelData data = Array.Find( levelData, ( LevelData data ) => data.SceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetScoreLeaderboardID() No LevelData found for LevelIndex " + levelIndex + ".");
			return string.Empty;
		}
		return data.GetLevelScoreLeaderboardID(gameMode);
	}

	public int GetHighscore(int levelIndex, GameModes gameMode)
	{		
		LevelSaveData data = Array.Find( scores, ( LevelSaveData data ) => data.sceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetHighscore() No SaveData found for LevelIndex " + levelIndex + ".");
			return 0;
		}
		return data.GetHighscore(gameMode);
	}
	
	/// <summary>
	/// Only sets the flag in memory; it reaches disk at the next Save.
	/// </summary>
	public void UnlockLevel(int levelIndex)
	{
		LevelSaveData data = Array.Find( scores, ( LevelSaveData data ) => data.sceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetScoreLeaderboardID() No LevelData found for LevelIndex " + levelIndex + ".");
			return;
		}
		data.unlocked = true;
	}

	private int GetFirstSceneIndexOfChapter(int chapterIndex)
	{
		return this.firstLevelSceneIndex + chapterIndex * chapterLevelCount;
	}

	/// <summary>
	/// Survival scores are held per chapter by writing the same value into every level record of
	/// the chapter, indexed by scene index, with no comparison against the old value.
	/// </summary>
	private void SetSurvivalChapterScore(int levelIndex, int newScore)
	{
		int firstInChapter = GetFirstSceneIndexOfChapter(GetChapterIndex(levelIndex));
		
		for( int i = firstInChapter; i < firstInChapter+chapterLevelCount; ++i )
			scores[i].SetHighscore(newScore, GameModes.Survival);
	}
	
	/// <summary>
	/// Survival bypasses the lookup and the best-score check. Other modes keep a score if it beats
	/// the stored one or if none has been set yet, so a first result of 0 is still recorded.
	/// </summary>
	public void SetHighscore(int levelIndex, int newScore, GameModes gameMode)
	{
		if (gameMode == GameModes.Survival) {
			SetSurvivalChapterScore(levelIndex, newScore);
			return;
		}
		
		LevelSaveData data = Array.Find( scores, ( LevelSaveData data ) => data.sceneIndex == levelIndex );
		if (data == null)
		{
			if (debugSave)
				Debug.LogWarning (this.gameObject.name + " " + this.GetType().Name + ".GetMedalEarnedCount() No SaveData found for LevelIndex " + levelIndex + ".");
			return;
		}
		
		int highScore = data.GetHighscore(gameMode);
		if (highScore < newScore || !data.GetHighscoreSet(gameMode))
			data.SetHighscore(newScore, gameMode);
	}
	
	/// <summary>
	/// Example with the defaults: level 17 is in chapter (17-2)/16 = 0 and level 18 is in chapter
	/// 1, so 17 is the last level of chapter 0.
	/// </summary>
	public bool IsLastLevelOfChapter(int levelIndex)
	{
		//GetChapterIndex() is never going to return -1 so the test below is fine.
		int chapterIndex = this.GetChapterIndex(levelIndex);
		int nextChapterIndex = this.GetChapterIndex(levelIndex+1);
		if (chapterIndex != nextChapterIndex)
			return true;
		return false;
	}

	/// <summary>
	/// With chapterCount 3 and the default layout, this is true only for scene index 49, the last
	/// level of chapter 2.
	/// </summary>
	public bool IsLastLevelOfGame(int levelIndex)
	{
		if (IsLastLevelOfChapter(levelIndex) && (this.chapterCount-1) == GetChapterIndex(levelIndex))
			return true;
		return false;
	}

	/// <summary>
	/// chapterIndex must be a valid index into chapterUnlockStoreItemIDs.
	/// </summary>
	public StoreItem GetUnlockItemForChapter(int chapterIndex)
	{
		return Store.GetStoreItem(this.chapterUnlockStoreItemIDs[chapterIndex]);
	}

	/// <summary>
	/// Integer division truncates toward zero, so an index up to chapterLevelCount - 1 below
	/// firstLevelSceneIndex yields 0, and an index past the last chapter yields chapterCount or
	/// more.
	/// </summary>
	public int GetChapterIndex(int levelIndex)
	{
		return (levelIndex - this.firstLevelSceneIndex)/this.chapterLevelCount;
	}
	
	
	
	public int GetChapterScoreForLevel(int levelIndex, GameModes gameMode)
	{
		return GetChapterScore( levelIndex, gameMode );
	}
	
	
	//chapter index
	public int GetLocalChapterScoreChapterIndex( int chapterIndex, GameModes gameMode )
	{
		return GetLocalChapterScoreLevelIndex( GetFirstSceneIndexOfChapter( chapterIndex ), gameMode );
	}
	
	//level index
	public int GetLocalChapterScoreLevelIndex(int levelIndex, GameModes gameMode)
	{
		int score = 0;
		
		if ( gameMode == GameModes.Story )
		{
			int chapterIndex = GetChapterIndex( levelIndex );
			int firstLevelInChapter = GetFirstSceneIndexOfChapter( chapterIndex );

			int end = firstLevelInChapter + chapterLevelCount - 1;
			for( int i = firstLevelInChapter; i <= end; ++i )
				score += GetHighscore( i, gameMode );
		}
		//survival score is the best result yet in any level in the chapter
		else if (gameMode == GameModes.Survival) {
			int chapterIndex = GetChapterIndex(levelIndex);
			int firstLevelInChapter = GetFirstSceneIndexOfChapter(chapterIndex);
			score = GetHighscore(firstLevelInChapter, gameMode);
		}
		
		return score;
	}
	
	/// <summary>
	/// Gets the aggregate score for the specified gameMode. It means sum of all chapter's best scores played in this mode. 
	/// </summary>
	public int GetLocalModeScore( GameModes gameMode )
	{
		int score = 0;
		
		switch( gameMode )
		{
			case GameModes.Story:				
				// With the defaults end is 2 + 3*16 - 1 = 49, so every chapter level is summed and
				// the scene indices below firstLevelSceneIndex are not.
				int end = firstLevelSceneIndex + chapterCount * chapterLevelCount - 1;
				for( int i = firstLevelSceneIndex; i <= end; ++i )
					score += GetHighscore( i, gameMode );
			break;
			
			case GameModes.Arcade:
			case GameModes.Timebomb:			
				// Arcade and Timebomb keep one score for the whole mode, read from the first
				// level's record.
				score = GetHighscore( firstLevelSceneIndex, gameMode );
				
			break;
			
			case GameModes.Survival:
				//add up of best scores from all chapters
				for (int i = 0; i < chapterCount; i++) {
					score += GetLocalChapterScoreChapterIndex(i , gameMode);
				}
			break;
		}
		
		return score;
	}
	
	public int GetLocalTotalScore()
	{
		int score = 0;
		
		// Visits each enum value from 0 up to, but not including, GameModes.Count.
		for( GameModes mode = 0; mode < GameModes.Count; ++mode )	
			score += GetLocalModeScore( mode );
		
		return score;
	}
	

	
	//chapter index
	public int GetChapterScoreChapterIndex( int chapterIndex, GameModes gameMode )
	{
		return GetChapterScore( GetFirstSceneIndexOfChapter( chapterIndex ), gameMode );
	}
	
	/// <summary>
	/// Gets the larger score for the chapter containing the level with the given index. Da leadboard could be showing a top 
	/// score that doesn't match da save file value. 
	/// </summary>
	public int GetChapterScore(int levelIndex, GameModes gameMode)
	{
		// The online value comes from the leaderboard cache and the local value is recomputed from
		// the save records on every call.
		int onlineScore = LeaderboardManager.GetOnlineChapterScore(levelIndex, gameMode);
		int localScore = GetLocalChapterScoreLevelIndex(levelIndex, gameMode);
		
		//if online score is higher, update locally
		if( onlineScore > localScore )
		{
			// Only Survival writes the higher online value back into the chapter; a higher online
			// Story total is returned but not stored.
			if (gameMode == GameModes.Survival) {
				SetSurvivalChapterScore( levelIndex, onlineScore );
			}
			return onlineScore;
		}
		
		return localScore;
	}



	public int GetModeScore( GameModes gameMode )
	{
		int onlineScore = 0;
		int localScore = 0;
		
		// Timebomb and Arcade compare the mode leaderboard with the local value. Story and
		// Survival add per-chapter scores, each already the larger of online and local, into
		// onlineScore while localScore stays 0, so that sum is returned whenever it is positive.
		if( gameMode == GameModes.Timebomb || gameMode == GameModes.Arcade )
		{
			onlineScore = LeaderboardManager.GetOnlineModeScore( gameMode );
			localScore = GetLocalModeScore( gameMode );
		}
		else if( gameMode == GameModes.Story || gameMode == GameModes.Survival )
		{
			for( int i = 0; i < chapterCount; ++i )
				onlineScore += GetChapterScoreChapterIndex( i, gameMode );
		}
		
		//if online score is higher, update locally
		if( onlineScore > localScore )
		{
			if( gameMode == GameModes.Timebomb || gameMode == GameModes.Arcade )
				SetHighscore( 0, onlineScore, gameMode );
			
			return onlineScore;
		}
		
		return localScore;
	}
	
	/// <summary>
	/// Gets the aggregate score for the given gameMode. If levelType == Standard then the return is GetChapterScoreForLevel( levelIndex, gameMode) 
	/// otherwise it returns GetModeScore( gamemode ).
	/// </summary>

	/// <param name="levelIndex">Use a level index to reference the chapter or just give any level index if using levels type = Modes.</param>
	public int GetAggregateScore( int levelIndex, GameModes gameMode )
	{
		int score = 0;
		
		if( GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard )
			score = GetChapterScoreForLevel( levelIndex, gameMode );
		else
			score = GetModeScore( gameMode );
		
		return score;
	}
	
	
	/// <summary>
	/// Gets the aggregate rank for the given game mode. If levels type == Standard then it returns the results of GetChapterRankForLevel( levelIndex, gameMode, .. )
	/// otherwise it returns the results of GetModeRank( gameMode, ... ). This will be int.MaxValue if no leaderboard info grabbed and/or no rank found on the board. 
	/// </summary>
	
	/// <param name="levelIndex">The current level index. However if levelsType != Standard then you can provide any level index and it will be ignored.</param>
	public int GetAggregateRank( int levelIndex, GameModes gameMode, out string rankingText )
	{
		int rank = 0;
		
		if( GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard )
			rank = LeaderboardManager.GetChapterRankForLevel( levelIndex, gameMode, out rankingText );
		else
			rank = LeaderboardManager.GetModeRank( gameMode, out rankingText );
	
		return rank;
	}
	
	
	void Awake()
	{
		// Returns early when a different instance is already registered, so that instance keeps
		// serving queries.
		if( levelDataManagerInstance != this && levelDataManagerInstance != null )
			return;
		
		levelData = GetComponentsInChildren<LevelData>();
		
		// Sorting by object name fixes the array order, and ResetLevelData turns that order into
		// scene indices, so renaming a child changes the scene index it maps to.
		Array.Sort( levelData, ( LevelData data1, LevelData data2 ) => data1.gameObject.name.CompareTo( data2.gameObject.name ) );
		
		scores = new LevelSaveData[levelData.Length];
		
		for( int i = 0; i < scores.Length; ++i )
		{
			scores[i] = new LevelSaveData();
		}
		
		
		GameModeManager modeManager = GetComponent<GameModeManager>();
		// The GameModeManager on the same object is woken here explicitly, before level data is
		// reset and handlers are registered.
		modeManager.Awake();
		
		ResetLevelData();
		

		// Dictionary.Add throws on a duplicate key, so each LevelData must have a distinct
		// levelID.
		levelIDLevelDataMap.Clear();
		levelIDLevelSaveDataMap.Clear();
		for (int i = 0; i < levelData.Length; i++)
		{
			levelIDLevelDataMap.Add(levelData[i].levelID, levelData[i]);
			levelIDLevelSaveDataMap.Add(levelData[i].levelID, scores[i] );
		}
		
		
		levelDataManagerInstance = this;
		
		// Player change moves the score file, authentication loads scores, awake loads unlocks,
		// cloud sync of the unlock file merges it, and the end of a level saves both.
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onPlayerIDChangedEvent, PlayerIDChanged );	
		
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onAuthenticationChangedEvent, LoadScores );
		
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onAwakeEvent, LoadUnlocked );
		if (debugSave)
			Debug.Log("register unlock for onCloudSyncDocumentEvent");
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onCloudSyncDocumentEvent, unlockedFileName, LoadUnlockedMerge );
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onLevelEndedEvent, Save );
		

		// In the reset test configuration the save files are deleted and the in-memory data is
		// reinitialised.
		if (DebugConfigs.debugConfig == DebugConfig.TestResetSave) {
			//delete all but save_file.sav
			SaveGameManager.Trigger( DeleteSaveData, false );
			ResetLevelData();
		}
	}

	/// <summary>
	/// Undoes Awake's subscriptions; the score-file merge handler is removed only if a player file
	/// name was set.
	/// </summary>
	void OnDestroy()
	{
		SaveGameManager.onPlayerIDChangedEvent -= PlayerIDChanged;
		SaveGameManager.onAuthenticationChangedEvent -= LoadScores;
		SaveGameManager.onAwakeEvent -= LoadUnlocked;
		SaveGameManager.onLevelEndedEvent -= Save;
		
		if (this.authenticatedFileName != string.Empty && SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(authenticatedFileName))
		{
			SaveGameManager.onCloudSyncDocumentEvent[authenticatedFileName] -= LoadScoresMerge;
		}
		
		SaveGameManager.onCloudSyncDocumentEvent[PersistantLevelDataManager.unlockedFileName] -= LoadUnlockedMerge;
	}
	

	void OnEnable()
	{
		
	}
	

	/// <summary>
	/// Clears the per-level scores before a score load while keeping each record's levelID and
	/// unlocked flag.
	/// </summary>
	void ResetScoresData()
	{
		for (int i = 0; i < scores.Length; i++)
		{
			this.scores[i].Initialise(i, scores[i].levelID, scores[i].unlocked);
		}
	}
	
	/// <summary>
	/// Each level gets its array position as scene index and a level leaderboard ID from its object
	/// name. Its chapter leaderboard ID is the prefix plus a zero-padded three-digit chapter index;
	/// for example, level 20 is in chapter 1 and gets the prefix followed by 001. Save records
	/// start unlocked only below firstLevelSceneIndex.
	/// </summary>
	void ResetLevelData()
	{
		for (int i = 0; i < levelData.Length; i++)
		{
			levelData[i].Initialise();
			levelData[i].SceneIndex = i;
			levelData[i].SetChapterScoreLeaderboardID(this.chapterLeaderboardNamePrefix + GetChapterIndex(i).ToString("D3"));
			levelData[i].SetLevelScoreLeaderboardID(levelData[i].name);
			
			this.scores[i].Initialise(i, levelData[i].levelID, i < this.firstLevelSceneIndex);
		}
	}
	
	/// <summary>
	/// Moves the cloud-sync merge subscription from the previous player's score file to the new
	/// one, so only the current player's file triggers LoadScoresMerge.
	/// </summary>
	public void PlayerIDChanged( string newPlayerID, string oldPlayerID )
	{
		string oldFileName = this.authenticatedFileName;
		
		this.authenticatedFileName = newPlayerID + saveFileNamePostFix;
		
		if (oldFileName != string.Empty && SaveGameManager.onCloudSyncDocumentEvent.ContainsKey(oldFileName))
		{
			SaveGameManager.onCloudSyncDocumentEvent[oldFileName] -= LoadScoresMerge;
		}
		
		SaveGameManager.RegistrationHelper( ref SaveGameManager.onCloudSyncDocumentEvent, this.authenticatedFileName, LoadScoresMerge );
	}
	
	/// <summary>
	/// The score file is deleted only for an authenticated player with a known file name; the
	/// unlock file is deleted in every case.
	/// </summary>
	public void DeleteSaveData( string playerID, string deviceID, bool playerIDAuthenticated )
	{
		if( playerIDAuthenticated && authenticatedFileName != string.Empty )
			CloudFile.delete( authenticatedFileName );
		CloudFile.delete( PersistantLevelDataManager.unlockedFileName );
			
	}
	
	/// <summary>
	/// Runs at the end of each level: scores are written only for an authenticated player, and
	/// unlocks are written every time.
	/// </summary>
	public void Save( string playerID, string deviceID, bool playerIDAuthenticated )
	{
		if( playerIDAuthenticated && authenticatedFileName != string.Empty )
			SaveScores( this.authenticatedFileName );
	
		SaveUnlocked();

	}
	
	/// <summary>
	/// Writes one record per level: the tag, the levelID, then the unlock fields from
	/// LevelSaveData, followed by the end tag. CRCCheckManager turns the bytes into the written
	/// payload, and write exceptions are logged and not rethrown.
	/// </summary>
	public void SaveUnlocked()
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter( memoryStream );
		
		for(int i = 0; i < this.scores.Length; i++)
		{
			writer.Write(ID_LEVEL_ID);
			writer.Write(this.scores[i].levelID);
			this.scores[i].WriteUnlocked(ref writer);
		}
		writer.Write(ID_LEVEL_DATA_END);
		
		byte[] bytes = memoryStream.ToArray();
		
		byte[] crcBytes = CRCCheckManager.CRCData(bytes, ref loadedUnlockedCRC);
		
		if (debugSave)
			Debug.Log("Store.Save(): saving unlocked data to " + unlockedFileName );
		
		try
		{
			CloudFile.writeAllBytes( unlockedFileName, crcBytes );		
		}
		catch (Exception e)
		{
			Debug.LogError(GetType().ToString() + ".SaveScores(): Error saving unlocks. " + e.Message);
		}
		
	}
	
	
	/// <summary>
	/// Same record layout as SaveUnlocked but with the score fields, written to the given file
	/// name.
	/// </summary>
	public void SaveScores(string saveFileName)
	{
		MemoryStream memoryStream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(memoryStream);
		
		for(int i = 0; i < this.scores.Length; i++)
		{
			writer.Write(ID_LEVEL_ID);
			writer.Write(this.scores[i].levelID);
			this.scores[i].WriteScores(ref writer);
		}
		writer.Write(ID_LEVEL_DATA_END);
		
		byte[] bytes = memoryStream.ToArray();
		
		byte[] crcBytes = CRCCheckManager.CRCData( bytes, ref loadedScoresCRC );
		
		if (debugSave)
			Debug.Log(GetType().ToString() + ".LoadFile(): saving scores data to " + saveFileName);	
		
		try
		{
			CloudFile.writeAllBytes( saveFileName, crcBytes );		
		}
		catch (Exception e)
		{
			Debug.LogError(GetType().ToString() + ".SaveScores(): Error saving scores. " + e.Message);
		}
	}
	
	
	/// <summary>
	/// Returns false when the file is not ready, does not exist or reads as null; otherwise it
	/// returns true, even when the CRC was unchanged or reading threw.
	/// </summary>
	public bool LoadUnlocked(string saveFileName, ref ulong loadedCRC, bool mergeLoad)
	{
		if (debugSave)
		{
			string mergeText = "true";
			if (mergeLoad == false)
				mergeText = "false";
			Debug.Log(GetType().ToString() + ".LoadUnlocked(): Attempting unlocked data load. " + saveFileName +" mergeLoad = " + mergeText);
		}
		bool saveAvailable = true;
		
		// test to detect if file syncing is verifying a save cloud operation and should not save, to prevent an infinite loop
		saveAvailable = SaveGameManager.FileReadyToRead(saveFileName, debugSave);
		
		if ( saveAvailable && CloudFile.exists(saveFileName) )
		{
			try
			{
				if (debugSave)
					Debug.Log(GetType().ToString() + ".LoadUnlocked(): Loading data... " + saveFileName);
				
				byte[] bytes = CloudFile.readAllBytes( saveFileName, mergeLoad );
				
				if( bytes == null )
				{
					if (debugSave)
						Debug.Log(GetType().ToString() + ".LoadUnlocked(): No unlocked data to load. " + saveFileName);
					return false;			
				}
				
				MemoryStream memoryStream = new MemoryStream( bytes );
				BinaryReader reader = new BinaryReader(memoryStream);
				
				ulong readCRC = 0;
				bool hasCRC = CRCCheckManager.CheckCRCValid(ref reader, bytes, ref readCRC);
				
				// Data is parsed only when a CRC is present and differs from loadedCRC, which then
				// takes the new value so the same contents are not applied twice.
				bool validCRC = hasCRC && loadedCRC != readCRC;

				if( validCRC )
				{
					loadedCRC = readCRC;
					
					// Reads tag strings until the end tag or an empty string; unrecognised tags
					// are skipped, and reading continues with the next string.
					bool reading = true;
					while(reading)
					{
						string key = reader.ReadString();
						switch (key)
						{
							case ID_LEVEL_ID:
								string levelID = reader.ReadString();
								if (this.levelIDLevelSaveDataMap.ContainsKey(levelID))
								{
									if (debugSave)
										Debug.Log(GetType().ToString() + ".LoadUnlocked(): reading level unlocks! levelID = " + levelID);
									LevelSaveData.Read(this.levelIDLevelSaveDataMap[levelID], ref reader, mergeLoad);
								}
								else
								{
									// Records for levelIDs missing from the map are read into a
									// throwaway object so the reader still moves past that record.
									LevelSaveData.Read(new LevelSaveData(), ref reader, mergeLoad);
								}
								break;
							case ID_LEVEL_DATA_END:
							case "":
								if (debugSave)
									Debug.Log(GetType().ToString() + ".LoadUnlocked(): Finishing load! key = " + key );
								reading = false;
								break;
							default:
								break;
						}
					}
					if (debugSave)
						Debug.Log(GetType().ToString() + ".LoadUnlocked(): Data Read Successfully! " + saveFileName);
				}
				else if ( loadedCRC == readCRC && debugSave )
				{
					Debug.Log(GetType().ToString() + ".LoadUnlocked(): Hack crc check match. Data already loaded. " + saveFileName);
				}
				else if (debugSave)
					Debug.Log(GetType().ToString() + ".LoadUnlocked(): CRC invalid for unlocked data." + saveFileName);
				
			}
			catch (IOException e)
			{
				// Only IOException is caught here; the loaded event below still fires afterwards.
				Debug.Log(GetType().ToString() + ".LoadUnlocked(): Something went wrong reading unlocked data! " + saveFileName + ". " + e.Message);
			}
			
			//signall's to listeners that level data has been loaded. 
			FireOnLevelDataLoadedEvent();
			
		}
		else
		{
			if (debugSave)
				Debug.Log(GetType().ToString() + ".LoadUnlocked(): No unlocked file to load. " + saveFileName);
			return false;
		}
		
		return saveAvailable;
	}
	
	
	/// <summary>
	/// Uses the same format and CRC rule as LoadUnlocked, but checks existence with ignoreBasePath.
	/// Scores are reset before a changed file is applied, so levels missing from the file end up
	/// with cleared scores.
	/// </summary>
	public bool LoadScores(string saveFileName, ref ulong loadedCRC, bool mergeLoad)
	{
		if (debugSave)
			Debug.Log(GetType().ToString() + ".LoadScores(): Attempting scores data load. " + saveFileName);
		bool saveAvailable = true;
		
		// test to detect if file syncing is verifying a save cloud operation and should not save, to prevent an infinite loop
		saveAvailable = SaveGameManager.FileReadyToRead(saveFileName, debugSave);
		
		if ( saveAvailable && CloudFile.exists(saveFileName, ignoreBasePath)  )
		{
			try
			{
				if (debugSave)
					Debug.Log(GetType().ToString() + ".LoadScores(): Loading data... " + saveFileName);

				byte[] bytes = CloudFile.readAllBytes( saveFileName, mergeLoad );	
				
				if( bytes == null )
				{
					if (debugSave)
						Debug.Log(GetType().ToString() + ".LoadScores(): No score data to load. " + saveFileName);
					return false;			
				}
				
				MemoryStream memoryStream = new MemoryStream( bytes );
				BinaryReader reader = new BinaryReader(memoryStream);
				
				ulong readCRC = 0;
				bool hasCRC = CRCCheckManager.CheckCRCValid(ref reader, bytes, ref readCRC);
				
				bool validCRC = hasCRC && loadedCRC != readCRC;

				if( validCRC )
				{
					ResetScoresData();
					loadedCRC = readCRC;
					
					bool reading = true;
					while(reading)
					{
						string key = reader.ReadString();
						switch (key)
						{
							case ID_LEVEL_ID:
								string levelID = reader.ReadString();
								if (this.levelIDLevelSaveDataMap.ContainsKey(levelID))
								{
									LevelSaveData.Read(this.levelIDLevelSaveDataMap[levelID], ref reader, mergeLoad);
								}
								else
								{
									LevelSaveData.Read(new LevelSaveData(), ref reader, mergeLoad);
								}
								break;
							case ID_LEVEL_DATA_END:
							case "":
								reading = false;
								break;
							default:
								break;
						}
					}
					if (debugSave)
						Debug.Log(GetType().ToString() + ".LoadScores(): Data Read Successfully! " + saveFileName);
				}
				else if ( loadedCRC == readCRC && debugSave )
				{
					Debug.Log(GetType().ToString() + ".LoadScores(): Hack crc check match. Data already loaded. " + saveFileName);
				}
				else if (debugSave)
					Debug.Log(GetType().ToString() + ".LoadScores(): CRC invalid for level data." + saveFileName);
				
			}
			catch (IOException e)
			{
				Debug.Log(GetType().ToString() + ".LoadScores(): Something went wrong reading level data! " + saveFileName + ". " + e.Message);
			}
			
			//signall's to listeners that level data has been loaded. 
			FireOnLevelDataLoadedEvent();
			
		}
		else
		{
			if (debugSave)
				Debug.Log(GetType().ToString() + ".LoadScores(): No level data to load. " + saveFileName);
			return false;
		}
		
		return saveAvailable;
	}
	
	
	/// <summary>
	/// Cloud-sync handler: reloads the unlock file in merge mode against the stored unlock CRC.
	/// </summary>
	public void LoadUnlockedMerge( string playerID, string deviceID, bool playerIDAuthenticated )
	{
		LoadUnlocked(unlockedFileName, ref loadedUnlockedCRC, true);
	}
	
	
	/// <summary>
	/// Skips the normal unlock load when LegacyAwardPrompt.testLegacyLoad is set.
	/// </summary>
	public void LoadUnlocked( string playerID, string deviceID, bool playerIDAuthenticated )
	{
		bool sucessfullLoad = LegacyAwardPrompt.testLegacyLoad;
		
		if (!sucessfullLoad)
			sucessfullLoad = !LoadUnlocked(unlockedFileName, ref loadedUnlockedCRC, false);
	}
	
	
	/// <summary>
	/// Both score handlers do nothing until the player is authenticated and a file name exists.
	/// </summary>
	public void LoadScoresMerge(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		if (!playerIDAuthenticated || authenticatedFileName == string.Empty)
			return;
		
		LoadScores(authenticatedFileName, ref loadedScoresCRC, true);
	}
	
	
	public void LoadScores( string playerID, string deviceID, bool playerIDAuthenticated )
	{
		if (!playerIDAuthenticated || authenticatedFileName == string.Empty)
			return;		
		
		LoadScores(authenticatedFileName, ref loadedScoresCRC, false);
	}
	
	public void FireOnLevelDataLoadedEvent()
	{
		if (onLevelDataLoaded != null)
			onLevelDataLoaded();
	}
	
	
	//TESTING Methods
	public int FirstLevelSceneIndex()
	{
		// Returns the first sorted entry's scene index, which ResetLevelData sets to 0 rather than
		// to firstLevelSceneIndex.
		return levelData[0].SceneIndex;
	}
	
	
	/// <summary>
	/// Sums the per-chapter maxima over chapterCount chapters; levels below firstLevelSceneIndex
	/// are not included.
	/// </summary>
	public int GetModeMaxMedals( GameModes gameMode )
	{
		int medalCount = 0;
		
		for (int i = 0; i < this.chapterCount; i++)
		{
			medalCount += GetChapterMaxMedals(i, gameMode);
		}
		
		return medalCount;
	}
	
	/// <summary>
	/// Iterates the chapter's scene-index range directly; indices without LevelData add 0.
	/// </summary>
	public int GetChapterMaxMedals(int chapterNumber, GameModes gameMode)
	{
		int medalCount = 0;
		
		for (int i = chapterNumber * this.chapterLevelCount + this.firstLevelSceneIndex;
			i < chapterNumber * this.chapterLevelCount + this.firstLevelSceneIndex + this.chapterLevelCount;
			i++)
		{
			medalCount += GetMaxLevelMedalCount(i, gameMode);
		}
		
		return medalCount;
	}
	
	public string GetChapterNameByLevelIndex(int levelIndex)
	{
		// In the Standard levels type the name comes from chapterNames by chapter index; otherwise
		// it is the mode name.
		if (GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
			return GetChapterName(GetChapterIndex(levelIndex));
		return GameModeManager.GetModeName();
	}

	/// <summary>
	/// If LevelsType is Standard then it returns GetChapterNameByLevelIndex( levelIndex ) otherwise it returns GameModesManager.GetModeName();
	/// </summary>
	public string GetAggregateName( int levelIndex )
	{
		return GetChapterNameByLevelIndex( levelIndex );
	}
	
	/// <summary>
	/// Gets the name of the chapter. <LevelsType> = Modes agregate should use methods GetModeName to get thier unique names. 
	/// </summary>
	public string GetChapterName( int chapterIndex )
	{
		// A missing name array or an out-of-range index gives an empty string instead of throwing.
		if ( chapterNames == null || chapterIndex >= chapterNames.Length || chapterIndex < 0 )
		{
			return string.Empty;
		}
		
		return chapterNames[ chapterIndex ];
	}
	
	
	/// <summary>
	/// Adds the earned-medal counts of each chapter for this mode.
	/// </summary>
	public int GetModeMedalEarnedCount( GameModes gameMode )
	{
		int medalCount = 0;
		
		for (int i = 0; i < this.chapterCount; i++)
		{
			medalCount += GetChapterMedalEarnedCount(i, gameMode);
		}
		
		return medalCount;
	}

	public int GetModeMedalIndexEarnedCount( GameModes gameMode, int medalIndex)
	{
		int medalIndexCount = 0;
		
		for (int i = 0; i < this.chapterCount; i++)
		{
			medalIndexCount += GetChapterMedalIndexEarnedCount(i, gameMode, medalIndex);
		}
		
		return medalIndexCount;
	}
	

	/// <summary>
	/// Each level adds the medals earned by its saved highscore for the mode; levels without a
	/// record or LevelData add 0.
	/// </summary>
	public int GetChapterMedalEarnedCount(int chapterNumber, GameModes gameMode)
	{
		int medalCount = 0;
		
		for (int i = chapterNumber * this.chapterLevelCount + this.firstLevelSceneIndex;
			 i < chapterNumber * this.chapterLevelCount + this.firstLevelSceneIndex + this.chapterLevelCount;
			 i++)
		{
			medalCount += GetMedalEarnedCount(i, gameMode);
		}
		
		return medalCount;
	}
	
	public int GetChapterMedalIndexEarnedCount(int chapterNumber, GameModes gameMode, int medalIndex)
	{
		int medalCount = 0;
		
		for (int i = chapterNumber * this.chapterLevelCount + this.firstLevelSceneIndex;
			 i < chapterNumber * this.chapterLevelCount + this.firstLevelSceneIndex + this.chapterLevelCount;
			 i++)
		{
			// Counts levels, not medals: each level whose highscore earns the given medal index
			// adds one.
			if (GetMedalIndexEarned(i, gameMode, medalIndex))
				medalCount++;
		}
		
		return medalCount;
	}

	/// <summary>
	/// Returns null when no levels are set up or none has the given scene index.
	/// </summary>
	public LevelData GetLevelData(int sceneIndex)
	{
		if (this.levelData == null || this.levelData.Length <= 0)
			return null;
		return Array.Find(this.levelData, ( LevelData data ) => data.SceneIndex == sceneIndex );
	}
}
