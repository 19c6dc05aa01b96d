using UnityEngine;

/// <summary>
/// The player's military ranks, from 0 up: each rank's name and medal. Ranks past the last one show
/// the last.
/// </summary>
public static class RankManager
{
	static string[] rankNames = { "PRIVATE", "CORPORAL", "SERGEANT", "LIEUTENANT", "CAPTAIN", "MAJOR", "COLONEL", "GENERAL" };

	public static string GetRankName(int rank)
	{
		return rankNames[Mathf.Clamp(rank, 0, rankNames.Length - 1)];
	}

	/// <summary>
	/// Loaded from Resources/RankMedals, named by rank.
	/// </summary>
	public static Texture GetRankMedalTexture(int rank)
	{
		return Resources.Load("RankMedals/" + Mathf.Clamp(rank, 0, rankNames.Length - 1)) as Texture;
	}
}
