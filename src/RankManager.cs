using UnityEngine;

/// <summary>
/// The player's ranks, from 0 up: each rank's name and medal. The player's rank is the count of the
/// statistics' RankXP counter, so it is saved and loaded with the statistics.
/// </summary>
public static class RankManager
{
	/// <summary>
	/// Raises the rank by one and shows the promotion on the scene's PromotionPopup, and on its
	/// MiniGoalsComplete when miniGoalsComplete is set. Without a RankXP counter nothing happens.
	/// </summary>
	public static void IncreaseRank(bool miniGoalsComplete)
	{
		StatisticsManager statistics = StatisticsManager.GetInstance();
		StatCounter rankXP = statistics == null ? null : System.Array.Find(statistics.stats, stat => stat.statID == StatisticsManager.StatID.RankXP);
		if (rankXP == null)
			return;

		rankXP.Increment();
		SaveGameManager.Trigger(SaveGameManager.onRankIncreasedEvent);

		PromotionPopup promotionPopup = Object.FindObjectOfType(typeof(PromotionPopup)) as PromotionPopup;
		if (promotionPopup != null)
			promotionPopup.StartCoroutine(promotionPopup.RankUp(rankXP.Count - 1, rankXP.Count));

		MiniGoalsComplete miniGoalsCompleteScreen = miniGoalsComplete ? Object.FindObjectOfType(typeof(MiniGoalsComplete)) as MiniGoalsComplete : null;
		if (miniGoalsCompleteScreen != null)
			miniGoalsCompleteScreen.StartCoroutine(miniGoalsCompleteScreen.Show(rankXP.Count));
	}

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
