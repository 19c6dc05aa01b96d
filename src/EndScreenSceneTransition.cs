using UnityEngine;

/// <summary>
/// Beside MissionControl: leaving an end screen for a scene takes the current menu off with its
/// transition, and the scene loads once that has played.
/// </summary>
public class EndScreenSceneTransition : MonoBehaviour
{
	public void StartTransitionToScene(int levelIndex)
	{
		MissionControl missionControl = GetComponent<MissionControl>();
		missionControl.LoadLevelByIndex(levelIndex, missionControl.uiManager.PopTransitionMenu());
	}
}
