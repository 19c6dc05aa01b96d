using UnityEngine;

/// <summary>
/// One in-game achievement: a counter the game reports to under achievementID, complete once it
/// reaches target. Its progress is kept and saved by InGameAchievementManager.
/// </summary>
public class InGameAchievement : MonoBehaviour
{
	public enum AchievementCategory
	{
		All,
		Objective,
		General
	}

	public enum AchievementType
	{
		All,
		BigAchievement,
		MiniGoal
	}

	public enum AchievementDifficulty
	{
		Easy,
		Medium,
		Hard
	}

	public string achievementID = string.Empty;
	public AchievementCategory category = AchievementCategory.General;
	public AchievementType achievementType = AchievementType.BigAchievement;
	public string displayTitle;
	public string description;
	public int target = 1;
	/// <summary>
	/// Set, each report adds to the count (things done). Clear, each report is a total the caller
	/// keeps (a balance, medals held) and the highest one reported counts.
	/// </summary>
	public bool addReports = true;

	[SerializeField]
	private Texture backgroundTexture;
	[SerializeField]
	private Material greyIconMaterial;
	[SerializeField]
	private Material iconMaterial;

	[System.NonSerialized]
	public int count = 0;

	public Texture BackgroundTexture
	{
		get { return backgroundTexture; }
	}

	public Material GreyIconMaterial
	{
		get { return greyIconMaterial; }
	}

	public Material IconMaterial
	{
		get { return iconMaterial; }
	}

	public bool IsComplete()
	{
		return count >= target;
	}

	/// <summary>
	/// From 0 to 100.
	/// </summary>
	public float GetCompletionPercentage()
	{
		return Mathf.Min(100.0f, count * 100.0f / target);
	}
}
