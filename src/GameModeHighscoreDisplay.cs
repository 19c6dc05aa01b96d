/*
 * Shows the saved best score for one game mode as "Best: N". It refreshes when the component
 * wakes, when it is enabled and whenever level data finishes loading.
 */
using UnityEngine;

public class GameModeHighscoreDisplay : MonoBehaviour
{
    public TextMesh scoreDisplay;
    public GameModes modeType;
    public TextMesh modeName;
    private PersistantLevelDataManager levelData;

    void Awake()
    {
        levelData = PersistantLevelDataManager.GetInstance();
        modeName.text = GameModeManager.GetModeName(modeType);
        RefreshHighscore();

        PersistantLevelDataManager.onLevelDataLoaded += OnLevelDataLoaded;
    }

    void OnDestroy()
    {
        PersistantLevelDataManager.onLevelDataLoaded -= OnLevelDataLoaded;
    }

    void OnLevelDataLoaded()
    {
        RefreshHighscore();
    }

	void OnEnable ()
    {
        RefreshHighscore();
	}

    void RefreshHighscore()
    {
        // Looks the data manager up again if it was missing at Awake; until one exists the text is
        // left as it was.
        if (levelData == null) levelData = PersistantLevelDataManager.GetInstance();
        if (levelData == null) return;

        DisplayHighscore(levelData.GetModeScore(modeType));
    }

    void DisplayHighscore(int score)
    {
        scoreDisplay.text = "Best: " + score.ToString();
    }
}
