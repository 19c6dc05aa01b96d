using UnityEngine;
using System.Collections.Generic;
using System.IO;

/// <summary>
/// Keeps the in-game achievements on this object and its children. The game reports progress by
/// achievement id; an achievement that completes is shown through NotificationManager, reported to
/// the platform achievements and saved.
/// </summary>
public class InGameAchievementManager : MonoBehaviour
{
	static InGameAchievementManager instance;

	const string ID_ACHIEVEMENT = "ID_ACHIEVEMENT";
	const string ID_ACHIEVEMENTS_END = "ID_ACHIEVEMENTS_END";

	string saveFileName = "achievements.save";
	/// <summary>
	/// Checksum of the data last loaded or saved; a load of the same data is skipped.
	/// </summary>
	ulong loadedCRC = 0;

	InGameAchievement[] achievements;
	Dictionary<string, InGameAchievement> achievementMap = new Dictionary<string, InGameAchievement>();

	public static System.Action onAchievementDataLoaded;
	public static System.Action onAchievementsReset;
	public static System.Action onAchievementCompleted;

	public static InGameAchievementManager GetInstance()
	{
		return instance;
	}

	void Awake()
	{
		instance = this;
		achievements = GetComponentsInChildren<InGameAchievement>();
		for (int i = 0; i < achievements.Length; i++)
			achievementMap[achievements[i].achievementID] = achievements[i];
	}

	void Start()
	{
		SaveGameManager.RegistrationHelper(ref SaveGameManager.onAwakeEvent, Load);
		SaveGameManager.RegistrationHelper(ref SaveGameManager.onCloudSyncDocumentEvent, saveFileName, LoadMerge);
		SaveGameManager.RegistrationHelper(ref SaveGameManager.onAchievementCompletedEvent, Save);
		SaveGameManager.RegistrationHelper(ref SaveGameManager.onLevelEndedEvent, Save);
	}

	void OnDestroy()
	{
		SaveGameManager.onAwakeEvent -= Load;
		SaveGameManager.onCloudSyncDocumentEvent[saveFileName] -= LoadMerge;
		SaveGameManager.onAchievementCompletedEvent -= Save;
		SaveGameManager.onLevelEndedEvent -= Save;
	}

	public static InGameAchievement[] GetAchievements()
	{
		if (instance == null)
			return null;

		return instance.achievements;
	}

	/// <summary>
	/// Adds value to the achievement's count, or raises the count to value, as the achievement says.
	/// Reports to a completed achievement are ignored, so it completes once.
	/// </summary>
	public static void ReportAchievement(string achievementID, int value)
	{
		if (instance == null)
			return;

		InGameAchievement achievement = instance.GetAchievement(achievementID);
		if (achievement == null || achievement.IsComplete())
			return;

		if (achievement.addReports)
			achievement.count += value;
		else
			achievement.count = Mathf.Max(achievement.count, value);

		if (achievement.IsComplete())
		{
			NotificationManager.GetInstance().ShowNotification(achievement);
			LeaderboardManager.ReportAchievement(achievementID, achievement.GetCompletionPercentage(), false);

			if (onAchievementCompleted != null)
				onAchievementCompleted();

			// A completed mini goal raises the rank; the last one open also shows that all are complete.
			if (achievement.achievementType == InGameAchievement.AchievementType.MiniGoal)
				RankManager.IncreaseRank(!System.Array.Exists(instance.achievements, other => other.achievementType == InGameAchievement.AchievementType.MiniGoal && !other.IsComplete()));

			SaveGameManager.Trigger(SaveGameManager.onAchievementCompletedEvent);
		}
	}

	/// <summary>
	/// Starts an unfinished achievement's count again; a completed one stays complete.
	/// </summary>
	public static void ResetAchievement(string achievementID)
	{
		if (instance == null)
			return;

		InGameAchievement achievement = instance.GetAchievement(achievementID);
		if (achievement != null && !achievement.IsComplete())
			achievement.count = 0;
	}

	/// <summary>
	/// Clears every achievement, completed ones too, and deletes the saved progress.
	/// </summary>
	public static void ResetAllClearSaveData()
	{
		if (instance == null)
			return;

		for (int i = 0; i < instance.achievements.Length; i++)
			instance.achievements[i].count = 0;

		CloudFile.delete(instance.saveFileName);

		if (onAchievementsReset != null)
			onAchievementsReset();
	}

	/// <summary>
	/// An All category or type counts every achievement.
	/// </summary>
	public int GetAchievementCompletedCount(InGameAchievement.AchievementCategory category, InGameAchievement.AchievementType type)
	{
		int completed = 0;
		for (int i = 0; i < achievements.Length; i++)
		{
			if ((category == InGameAchievement.AchievementCategory.All || achievements[i].category == category)
				&& (type == InGameAchievement.AchievementType.All || achievements[i].achievementType == type)
				&& achievements[i].IsComplete())
				completed++;
		}
		return completed;
	}

	InGameAchievement GetAchievement(string achievementID)
	{
		if (!achievementMap.ContainsKey(achievementID))
		{
			Debug.LogError("InGameAchievementManager: No achievement has the ID " + achievementID);
			return null;
		}
		return achievementMap[achievementID];
	}

	/// <summary>
	/// Each achievement is written as a tag, its id and its count, then an end tag.
	/// </summary>
	public void Save(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		MemoryStream stream = new MemoryStream();
		BinaryWriter writer = new BinaryWriter(stream);

		for (int i = 0; i < achievements.Length; i++)
		{
			writer.Write(ID_ACHIEVEMENT);
			writer.Write(achievements[i].achievementID);
			writer.Write(achievements[i].count);
		}
		writer.Write(ID_ACHIEVEMENTS_END);

		byte[] fileData = CRCCheckManager.CRCData(stream.ToArray(), ref loadedCRC);

		try
		{
			CloudFile.writeAllBytes(saveFileName, fileData);
		}
		catch (System.Exception e)
		{
			Debug.LogError(GetType().ToString() + ".Save(): Error saving achievements. " + e.Message);
		}
	}

	public void Load(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		LoadMerge(playerID, deviceID, playerIDAuthenticated, false);
	}

	public void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticated)
	{
		LoadMerge(playerID, deviceID, playerIDAuthenticated, true);
	}

	/// <summary>
	/// A merge keeps the higher of the saved and current counts; a plain load replaces them. Ids the
	/// manager does not hold are read and dropped.
	/// </summary>
	void LoadMerge(string playerID, string deviceID, bool playerIDAuthenticated, bool mergeLoad)
	{
		if (DebugConfigs.debugConfig == DebugConfig.TestResetSave)
			return;

		if (!SaveGameManager.FileReadyToRead(saveFileName, false) || !CloudFile.exists(saveFileName))
			return;

		try
		{
			byte[] readData = CloudFile.readAllBytes(saveFileName, mergeLoad);
			if (readData == null)
				return;

			BinaryReader reader = new BinaryReader(new MemoryStream(readData));
			ulong newCRC = 0;
			if (!CRCCheckManager.CheckCRCValid(ref reader, readData, ref newCRC) || newCRC == loadedCRC)
				return;

			loadedCRC = newCRC;
			while (reader.ReadString() == ID_ACHIEVEMENT)
			{
				string achievementID = reader.ReadString();
				int count = reader.ReadInt32();

				if (achievementMap.ContainsKey(achievementID))
					achievementMap[achievementID].count = mergeLoad ? Mathf.Max(count, achievementMap[achievementID].count) : count;
			}
		}
		catch (IOException e)
		{
			Debug.Log("InGameAchievementManager.Load(): Something went wrong reading achievement data! " + e.Message);
			return;
		}

		if (onAchievementDataLoaded != null)
			onAchievementDataLoaded();
	}
}
