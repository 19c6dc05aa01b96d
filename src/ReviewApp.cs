using UnityEngine;

/// <summary>
/// Asks the player once for a review of the game, after levelsBeforePrompt completed levels. The
/// count and whether the player was asked are kept in PlayerPrefs. The static calls do nothing, or
/// return false, while no instance exists.
/// </summary>
public class ReviewApp : MonoBehaviour
{
	const string ID_LEVELS_COMPLETED = "REVIEW_LEVELS_COMPLETED";
	const string ID_PROMPTED = "REVIEW_PROMPTED";

	public int levelsBeforePrompt = 5;
	public string promptText = "Enjoying the game? Please take a moment to review it.";

	static ReviewApp instance;

	void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
	}

	public static bool CheckShouldPromptStatic()
	{
		return instance != null && instance.CheckShouldPrompt();
	}

	public static void LevelCompletedStatic()
	{
		if (instance != null)
		{
			instance.LevelCompleted();
		}
	}

	/// <summary>
	/// Shows the prompt as a side effect and returns whether it was shown. "REVIEW" opens the
	/// platform's store page.
	/// </summary>
	public bool CheckShouldPrompt()
	{
		if (PlayerPrefs.GetInt(ID_PROMPTED) == 1 || PlayerPrefs.GetInt(ID_LEVELS_COMPLETED) < levelsBeforePrompt)
		{
			return false;
		}

		PlayerPrefs.SetInt(ID_PROMPTED, 1);
		GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
		popup.ShowPopupAndTranslate(promptText, "LATER", null, "REVIEW", LaunchWebPages.LaunchAppStorePageStatic);
		return true;
	}

	public void LevelCompleted()
	{
		PlayerPrefs.SetInt(ID_LEVELS_COMPLETED, PlayerPrefs.GetInt(ID_LEVELS_COMPLETED) + 1);
	}
}
