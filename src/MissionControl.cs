/*
 * Acts as the hub for changing scenes. Awake stores this component as the static instance and
 * caches the persistent level-data manager. Start copies the arcade and timebomb scene index
 * arrays into working lists. Each public launch method picks a target scene from the game mode.
 * Some of them first tell the persistent data object, through SendMessage, whether to keep all
 * data or only powerups. They then start one of two LoadLevel coroutines, which wait out a minimum
 * real-time delay before calling Application.LoadLevel. The index-based coroutine can also show an
 * info message and stretch the wait to cover how long that message is displayed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class MissionControl : MonoBehaviour {

	/// <summary>
	/// Set in Awake, so the last instance to awake wins, and GetInstance returns null before any
	/// Awake has run.
	/// </summary>
	private static MissionControl missionControlInstance;
	
	public UIMenuManager uiManager;
	public UIMenu baseCampMenu;
	public string baseCamp = "BaseCamp";
	public string nextLevel = string.Empty;
	public UIMenu levelSelect;
	public InfoMessage infoMessage;
	
	/// <summary>
	/// Arcade scene indices still to be drawn. Each arcade launch removes one entry, and the list
	/// is refilled from randomArcadeLevels once it is empty. The 45 is only an initial capacity.
	/// </summary>
	private List<int> randomArcadeLevelsList = new List<int>(45);
	/// <summary>
	/// Nothing ever removes entries from this list, so timebomb picks repeat freely.
	/// </summary>
	private List<int> randomTimebombLevelsList = new List<int>(3);
	private int[] randomArcadeLevels;
	private int[] randomTimebombLevels;
	/// <summary>
	/// Only Awake assigns this field. A manager that Start finds later updates levelData but leaves
	/// this field unchanged.
	/// </summary>
	private GameObject persistantDataObject = null;
	private PersistantLevelDataManager levelData;
	
	public static MissionControl GetInstance() {
		return missionControlInstance;
	}

	void Awake() {
		missionControlInstance = this;
		levelData = PersistantLevelDataManager.GetInstance();
		if (levelData == null) {
			Debug.LogWarning("persistantDataObject is null, data will not be retained between levels.");
		}
		else {
			persistantDataObject = levelData.gameObject;
		}
	}
	
	void Start() {
		// Awake may have found no manager, so this looks it up once more.
		if (levelData == null) {
			levelData = PersistantLevelDataManager.GetInstance();
		}

		// With no manager both arrays are empty. The lists then stay empty, and the random
		// launchers log a warning and return 0 without loading anything.
		randomArcadeLevels = levelData != null ? levelData.GetArcadeLevels() : new int[0];
		randomTimebombLevels = levelData != null ? levelData.GetTimebombLevels() : new int[0];
		
		randomArcadeLevelsList.AddRange(randomArcadeLevels);
		randomTimebombLevelsList.AddRange(randomTimebombLevels);

		// When the base camp scene is played directly in the editor, this shows its menu with a
		// cleared stack.
		if (Application.isEditor && Application.loadedLevelName == baseCamp) {
			uiManager.TransitionToMenu(baseCampMenu, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Clear, UIMenuManager.TransitionOptions.TransitionBoth);
		}
	}
		
	public void QuitGame() {
		Application.Quit();
	}

	/// <summary>
	/// A true retainData sends RetainData, and false sends RetainPowerupsOnlyData.
	/// </summary>
	public void Retry(bool retainData) {
		Retry(retainData, 0.0f);
	}

	public void Retry(bool retainData, float minLoadDelay) {
		if (persistantDataObject != null) {
			if (retainData) {
				persistantDataObject.SendMessage("RetainData");
			}
			else {
				persistantDataObject.SendMessage("RetainPowerupsOnlyData");
			}
		}

		// Story reloads the current scene, and Survival restarts at scene GetInitialLevel() + 1.
		// Any other mode gets a new random level, and on the arcade path LaunchRandomArcadeLevel
		// sends its own retain message.
		if (GameModeManager.GetGameMode() == GameModes.Story) {
			StartCoroutine(LoadLevel(Application.loadedLevel, minLoadDelay, true));
		}
		else if (GameModeManager.GetGameMode() == GameModes.Survival) {
			StartCoroutine(LoadLevel(GameModeManager.GetInitialLevel() + 1, minLoadDelay, true));
		}
		else {
			LaunchRandomLevel(retainData, minLoadDelay);
		}
	}


	/// <summary>
	/// Returns how many seconds the loading message stays up, or 0 when nothing is shown. Nothing
	/// is shown when there is no level data, when the scene is a briefing, or when the scene comes
	/// before firstLevelSceneIndex. LoadLevel uses the result as a lower bound on its wait.
	/// </summary>
	public float ShowInfoMessage(int sceneIndex) {
		if (levelData == null) {
			return 0.0f;
		}
		
		if (levelData.GetLevelData(sceneIndex).isBriefing) {
			return 0.0f;
		}
		
		if (sceneIndex < levelData.firstLevelSceneIndex) {
			return 0.0f;
		}
		
		string subHeading = string.Empty;
		string heading = string.Empty;
		string title = string.Empty;
		
		// Story and Survival show chapter, mode and full level name. Timebomb shows only the mode
		// name, as the title. Arcade numbers levels from the count played, so a GetLevelCount() of
		// 2 displays "Level 3". Any other mode leaves all three strings empty.
		if (GameModeManager.GetGameMode() == GameModes.Story || GameModeManager.GetGameMode() == GameModes.Survival) {
			subHeading = levelData.GetChapterNameByLevelIndex(sceneIndex);
			heading = GameModeManager.GetModeName();
			title = levelData.GetFullLevelName(sceneIndex);
		}
		else if (GameModeManager.GetGameMode() == GameModes.Timebomb) {
			heading = string.Empty;
			subHeading = string.Empty;
			title = GameModeManager.GetModeName();
		}
		else if (GameModeManager.GetGameMode() == GameModes.Arcade) {
			subHeading = string.Empty;
			heading = GameModeManager.GetModeName();
			title = "Level " + (GameModeManager.GetLevelCount() + 1).ToString();
		}

		return infoMessage.Display(title, subHeading, heading, false, true);
	}
	
	/// <summary>
	/// Name-based loader, which never shows an info message. Its loop uses a strict &gt; 0 test and
	/// the uncapped real-time delta, so a delay of 0 requests the load within this same call.
	/// postLoadMenu is handed to the UI manager right after the load is requested.
	/// </summary>
	private IEnumerator LoadLevel (string levelName, float minLoadDelay, UIMenu postLoadMenu) {
		ObjectPoolManager.EndOfLevelAutoPool();
		while (minLoadDelay > 0.0f) {
			minLoadDelay -= DeltaRealtime.deltaRealtime;
			yield return new WaitForEndOfFrame();
		}

		Application.LoadLevel(levelName);
		
		if (postLoadMenu != null) {
			uiManager.SetPostLoadMenu(postLoadMenu);
		}
	}

	/// <summary>
	/// Shorthand used by the random launchers, and it always shows the info message.
	/// </summary>
	private void StartLoadLevel(int sceneIndex, float minLoadDelay) {
		StartCoroutine(LoadLevel(sceneIndex, minLoadDelay, true));
	}

	/// <summary>
	/// Index-based loader. Its loop tests &gt;= 0 and subtracts the capped real-time delta, so even
	/// a zero delay waits at least one frame. For example, a delay of 0 with a 2.5 s message waits
	/// about 2.5 s plus a frame.
	/// </summary>
	private IEnumerator LoadLevel (int sceneIndex, float minLoadDelay, bool showMessage) {
		ObjectPoolManager.EndOfLevelAutoPool();
		if (showMessage) {
			minLoadDelay = Mathf.Max(minLoadDelay, ShowInfoMessage(sceneIndex));	// get the loading screen time
		}

		while (minLoadDelay >= 0.0f) {
			minLoadDelay -= DeltaRealtime.deltaRealtimeCapped;
			yield return new WaitForEndOfFrame();	// wait until the minimum has passed
		}

		Application.LoadLevel(sceneIndex);
	}

	public void LaunchRandomLevel(bool retainData) {
		LaunchRandomLevel(retainData, 0.0f);
	}
		
	/// <summary>
	/// Every mode other than Arcade, Story included, draws from the timebomb pool.
	/// </summary>
	public int LaunchRandomLevel(bool retainData, float minLoadDelay) {
		GameModes gameMode = GameModeManager.GetGameMode();
		if (gameMode == GameModes.Arcade) {
			return LaunchRandomArcadeLevel(retainData, minLoadDelay);
		}
		else {
			return LaunchRandomTimebombLevel(minLoadDelay);
		}
	}
		
	public int LaunchRandomTimebombLevel() {
		return LaunchRandomTimebombLevel(0.0f);
	}
		
	/// <summary>
	/// Returns the scene index it loads, or 0 with no load when the pool is empty.
	/// </summary>
	public int LaunchRandomTimebombLevel(float minLoadDelay) {
		if (randomTimebombLevelsList.Count == 0) {
			Debug.LogWarning("MissionControl.LaunchRandomTimebombLevel(): no levels indicies in randomTimebombLevelsList");
			return 0;
		}

		// Scales Random.value up to an integer and wraps it onto the list. For example, 0.4567
		// gives 456, and with 3 levels 456 % 3 = 0 selects the first entry.
		int randomLevelIndex = (int)(Random.value * 1000.0f);
		randomLevelIndex %= randomTimebombLevelsList.Count;
		int randomLevel = randomTimebombLevelsList[randomLevelIndex];
		
		StartLoadLevel(randomLevel, minLoadDelay);
		return randomLevel;
	}
	
	public int LaunchRandomArcadeLevel(bool retainData) {
		return LaunchRandomArcadeLevel(retainData, 0.0f);
	}
	
	/// <summary>
	/// Uses the same draw as the timebomb launcher. It then sends the retain message, removes the
	/// drawn entry and starts the load. Each arcade level comes up once per pass through the list,
	/// although the first pick after a refill can match the last one before it.
	/// </summary>
	public int LaunchRandomArcadeLevel(bool retainData, float minLoadDelay) {
		if (randomArcadeLevelsList.Count == 0) {
			Debug.LogWarning("MissionControl.LaunchRandomArcadeLevel(): no levels indicies in randomArcadeLevelsList");
			return 0;
		}
		int randomLevelIndex = (int)(Random.value * 1000.0f);
		randomLevelIndex %= randomArcadeLevelsList.Count;
		int randomLevel = randomArcadeLevelsList[randomLevelIndex];
		if (retainData) {
			persistantDataObject.SendMessage("RetainData");
		}
		else {
			persistantDataObject.SendMessage("RetainPowerupsOnlyData");
		}

		// Removes by position, not by value, so duplicate indices in the source array each stay as
		// separate entries.
		randomArcadeLevelsList.RemoveAt(randomLevelIndex);
		if (randomArcadeLevelsList.Count == 0) {
			randomArcadeLevelsList.AddRange(randomArcadeLevels);
		}
		
		StartLoadLevel(randomLevel, minLoadDelay);
		return randomLevel;
	}
	
	public int LaunchNextLevel(bool retainData) {
		return LaunchNextLevel(retainData, 0.0f, true);
	}
		
	public int LaunchNextLevel(bool retainData, float minLoadDelay) {
		return LaunchNextLevel(retainData, minLoadDelay, true);
	}
		
	/// <summary>
	/// A non-empty nextLevel is loaded by name, with no message and no retain call. An empty
	/// nextLevel on the game's last level returns to base camp, and otherwise the next scene index
	/// is loaded. A null nextLevel instead opens levelSelect through this object's own UIMenu
	/// manager. The method returns the new scene index only in the next-index case, otherwise -1.
	/// </summary>
	public int LaunchNextLevel(bool retainData, float minLoadDelay, bool showMessage) {
		int nextSceneIndex = -1;
		if (nextLevel != null) {
			if (nextLevel != string.Empty) {
				StartCoroutine(LoadLevel(nextLevel, minLoadDelay, null));
			}
			else if (levelData != null && levelData.IsLastLevelOfGame(Application.loadedLevel)) {
				ReturnToBaseCamp(minLoadDelay);
			}
			else {
				nextSceneIndex = Application.loadedLevel + 1;
				StartCoroutine(LoadLevel(nextSceneIndex, minLoadDelay, showMessage));
				// This runs after StartCoroutine, but the index loader always yields at least once
				// before loading, so the data object gets the message while the current scene is
				// still loaded.
				if (persistantDataObject != null) {
					if (retainData) {
						persistantDataObject.SendMessage("RetainData");
					}
					else {
						persistantDataObject.SendMessage("RetainPowerupsOnlyData");
					}
				}
			}
		}
		else if (levelSelect != null) {
			UIMenu ownMenu = gameObject.GetComponent<UIMenu>();
			if (ownMenu != null && ownMenu.currentMenuManager != null) {
				ownMenu.currentMenuManager.TransitionToMenu(levelSelect, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth);
			}
		}
		return nextSceneIndex;
	}
	
	public void LoadLevelByIndex(int sceneIndex) {
		LoadLevelByIndex(sceneIndex, 0.0f);
	}

	public void LoadLevelByIndex(int sceneIndex, float minLoadDelay) {
		StartCoroutine(LoadLevel(sceneIndex, minLoadDelay, true));
	}

	public void LoadLevelByName(string sceneName) {
		LoadLevelByName(sceneName, 0.0f);
	}

	public void LoadLevelByName(string sceneName, float minLoadDelay) {
		StartCoroutine(LoadLevel(sceneName, minLoadDelay, null));
	}

	public void ReturnToBaseCamp() {
		ReturnToBaseCamp(0.0f);
	}
	
	/// <summary>
	/// Sets the analytics phase to the main menus, tells the data object to drop its retained data,
	/// and loads base camp with baseCampMenu queued as the post-load menu.
	/// </summary>
	public void ReturnToBaseCamp(float minLoadDelay) {
		AnalyticsGamePhase.SetNewPhaseStatic(AnalyticsGamePhase.GamePhase.Main_Menu_Screens);
		if (persistantDataObject != null) {
			persistantDataObject.SendMessage("DoNotRetainData");
		}
		StartCoroutine(LoadLevel(baseCamp, minLoadDelay, baseCampMenu));
	}
}
