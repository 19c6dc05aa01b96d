using UnityEngine;

/// <summary>
/// The game's music controller: the MusicController, whose default track can be set back to the
/// theme of the level that is loaded.
/// </summary>
public class MMMusicController : MusicController
{
	/// <summary>
	/// Sets the default track to the loaded level's theme. Without level data for the loaded level
	/// the default track stays as it is.
	/// </summary>
	public void ResetDefaultTrackFromLevelData()
	{
		PersistantLevelDataManager levelDataManager = PersistantLevelDataManager.GetInstance();
		LevelData levelData = levelDataManager != null ? levelDataManager.GetLevelData(Application.loadedLevel) : null;

		if (levelData != null && levelData.themeMusicLoop != null)
		{
			SetDefaultTrack(levelData.themeMusicLoop);
		}
	}
}
