/*
 * Awake fills two dictionaries from the entry array set in the inspector, mapping each string game
 * ID to an int ID and back again. Each lookup direction logs an error when the key is missing and
 * returns -1 or an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDMapStringInt : MonoBehaviour 
{
	[System.Serializable]
	public class IDMapEntry
	{
		public string gameId = string.Empty;
		public int mappedId = -1;
	}
	
	public string identifier = "IDMapStringInt";	
	public IDMapEntry[] achievementIDMap;

	public Dictionary<string, int> achievementGameToAchievementID;	
	public Dictionary<int, string> achievementIDToAchievementGameID;
	
	
	void Awake()
	{
		achievementGameToAchievementID = new Dictionary<string, int>();
		achievementIDToAchievementGameID = new Dictionary<int, string>();
		
		if(achievementIDMap != null)
		{
			for(int i = 0; i < achievementIDMap.Length; i++)
			{
				// Dictionary.Add throws on a duplicate key, so a repeated gameId or mappedId stops
				// Awake from filling the rest of the maps.
				achievementGameToAchievementID.Add(achievementIDMap[i].gameId, achievementIDMap[i].mappedId);
				achievementIDToAchievementGameID.Add(achievementIDMap[i].mappedId, achievementIDMap[i].gameId);
			}
		}

	}
	
	public int GetMappedIDFromGameID(string gameID)
	{
		if(achievementGameToAchievementID.ContainsKey(gameID))
		{
			return achievementGameToAchievementID[gameID];
		}
		else
		{
			Debug.LogError("GetMappedIDFromGameID no int ID found for string gameID " + gameID);
			return -1;
		}
	}
	
	public string GetGameIDFromMappedID(int mappedId)
	{
		if(achievementIDToAchievementGameID.ContainsKey(mappedId))
		{
			return achievementIDToAchievementGameID[mappedId];
		}
		else
		{
			Debug.LogError("GetGameIDFromMappedID no string ID found for int mappedId " + mappedId);
			return string.Empty;
		}
	}
}
