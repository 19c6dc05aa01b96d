/*
 * Awake fills two dictionaries from the entry array, mapping each game ID string to a mapped ID
 * string and back again. A lookup whose key is missing returns its input unchanged, so an unmapped
 * ID passes through as itself.
 */
using UnityEngine;
using System.Collections.Generic;

public class IDMapStringString : MonoBehaviour 
{
	[System.Serializable]
	public class IDMapEntry
	{
		public string gameId = string.Empty;
		public string mappedId = string.Empty;
	}
	
	public string indentifier = "IDMapStringString";	
	public IDMapEntry[] achievementIDMap;

	public Dictionary<string, string> achievementGameToAchievementID;	
	public Dictionary<string, string> achievementIDToAchievementGameID;
	
	
	void Awake()
	{
		achievementGameToAchievementID = new Dictionary<string, string>();
		achievementIDToAchievementGameID = new Dictionary<string, string>();
		
		if(achievementIDMap != null)
		{
			for(int i = 0; i < achievementIDMap.Length; i++)
			{
				// Add throws on a duplicate key, so every gameId and every mappedId must be unique
				// across the entries.
				achievementGameToAchievementID.Add(achievementIDMap[i].gameId, achievementIDMap[i].mappedId);
				achievementIDToAchievementGameID.Add(achievementIDMap[i].mappedId, achievementIDMap[i].gameId);
			}
		}

	}
	
	public string GetMappedIDFromGameID(string gameID)
	{
		if(achievementGameToAchievementID.ContainsKey(gameID))
		{
			return achievementGameToAchievementID[gameID];
		}
		else
		{
			return gameID;
		}
	}
	
	public string GetGameIDFromMappedID(string mappedId)
	{
		if(achievementIDToAchievementGameID.ContainsKey(mappedId))
		{
			return achievementIDToAchievementGameID[mappedId];
		}
		else
		{
			return mappedId;
		}
	}
}
