using UnityEngine;

/// <summary>
/// The player's ranks, from 0 up: each rank's name and medal.
/// </summary>
public static class RankManager
{
	public static string GetRankName(int rank)
	{
		return "RANK " + (rank + 1);
	}

	/// <summary>
	/// Loaded from Resources/RankMedals, named by rank.
	/// </summary>
	public static Texture GetRankMedalTexture(int rank)
	{
		return Resources.Load("RankMedals/" + rank) as Texture;
	}
}
