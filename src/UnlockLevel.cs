using UnityEngine;

/// <summary>
/// When called this script unlocks the level it is on.
/// </summary>
public class UnlockLevel : MonoBehaviour
{
	private PersistantLevelDataManager levelData;
	
	void Awake ()
	{	
		levelData = PersistantLevelDataManager.GetInstance();
	}
	
	public void UnlockCurrentLevel()
	{
		UnlockLevelByIndex(Application.loadedLevel);
	}
	
	public void UnlockLevelByIndex(int levelIndex)
	{
		// Unlocking happens only in the Standard levels type. Saving happens in every mode.
		if(GameModeManager.GetLevelsType() == GameModeSettings.LevelsType.Standard)
		{
			levelData.UnlockLevel (levelIndex);
		}
		levelData.SendMessage("SaveUnlocked");
	}
}
