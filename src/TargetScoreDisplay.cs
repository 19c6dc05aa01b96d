/*
 * Puts the stored high score for the loaded level and current game mode into this object's
 * StatCounter when the scene starts.
 */
using UnityEngine;

public class TargetScoreDisplay : MonoBehaviour
{
	private StatCounter targetScore;
	private PersistantLevelDataManager leveldata;
	
	void Awake()
	{
		targetScore = this.GetComponent<StatCounter>();
		leveldata = PersistantLevelDataManager.GetInstance();
	}
	
	void Start()
	{
		targetScore.Count = leveldata.GetHighscore(Application.loadedLevel, GameModeManager.GetGameMode());
	}
}
