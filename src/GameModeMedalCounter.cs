/*
 * Shows the earned and maximum medals for one game mode as "count/max", for example 3/9. It
 * refreshes on wake, on enable and whenever level data loads.
 */
using UnityEngine;

public class GameModeMedalCounter : MonoBehaviour
{
    public TextMesh medalCounter;
    public GameModes modeType;
    public TextMesh modeName;
    private PersistantLevelDataManager levelData;

    void Awake()
    {
        levelData = PersistantLevelDataManager.GetInstance();
        modeName.text = GameModeManager.GetModeName(modeType);
        RefreshMedalCount();

        PersistantLevelDataManager.onLevelDataLoaded += OnLevelDataLoaded;
    }

    void OnDestroy()
    {
        // Unsubscribed here so a destroyed counter is never refreshed by a later load.
        PersistantLevelDataManager.onLevelDataLoaded -= OnLevelDataLoaded;
    }

    void OnLevelDataLoaded()
    {
        RefreshMedalCount();
    }

    void OnEnable()
    {
        RefreshMedalCount();
    }

    void RefreshMedalCount()
    {
        // Both counts come from the data manager fetched once in Awake.
        DisplayMedalCount(levelData.GetModeMedalEarnedCount(modeType), levelData.GetModeMaxMedals(modeType));
    }

    void DisplayMedalCount(int count, int max)
    {
        medalCounter.text = count.ToString() + "/" + max.ToString();
    }
}
