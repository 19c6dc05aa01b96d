/*
 * Menu button component that starts a level scene and shows it as locked or unlocked. Awake caches
 * the level data and menu manager. A dirty flag, set on enable or through LockedStateDirty, makes
 * the next Update swap between the normal and locked UI elements. Pressing the locked element
 * opens the store menus and registers ProceedToStore as the message callback, which then opens the
 * unlock menu for the chapter's store item.
 */
using UnityEngine;

/// <summary>
/// Level launcher. Spawned from a menu. Launches a level based on the level index.
/// </summary>
public class LevelLauncher : MonoBehaviour
{
	public int levelIndex = 0;
	private PersistantLevelDataManager levelData;
	
	public UIElement uiElement;
	public UIElement lockedUIElement;

	/// <summary>
	/// Update checks this flag at most once per frame, so repeated requests collapse into a single
	/// refresh.
	/// </summary>
	private bool lockedStateDirty = true;

	private UIMenuManager uiMenuManager;
	
	public UIMenu startScreenBackgroundMenu;
	public UIMenu storeMainMenu;
	public UIMenu lockedMessage;
	public UIMenu storeUnlockMenu;

	private StoreItem storeItem;

	public bool updateLockedState = true;
	
	public bool LockedStateDirty
	{
		set
		{
			lockedStateDirty = value;
		}
	}
	
	public void LaunchLevelByChapter(int chapter)
	{
		uiMenuManager.ClearMenuStack( true );
		
		EndScreenSceneTransition endScreenSceneTransition = MissionControl.GetInstance().GetComponent<EndScreenSceneTransition>();
		
		// Uses the first scene index listed for the chapter; this local variable shadows the
		// levelIndex field, which stays unchanged.
		int levelIndex = levelData.GetChapterLevelIndices(chapter)[0];
		// An index past the last scene falls back to scene 0.
		if ( levelIndex >= Application.levelCount )
		{
			levelIndex = 0;
		}
		
		// Only the chapter path records the initial level with GameModeManager; LaunchLevel does
		// not.
		GameModeManager.SetInitialLevel(levelIndex);
		endScreenSceneTransition.StartTransitionToScene( levelIndex );
	}
	
	public void LaunchLevel()
	{
		uiMenuManager.ClearMenuStack( true );
		EndScreenSceneTransition endScreenSceneTransition = MissionControl.GetInstance().GetComponent<EndScreenSceneTransition>();
					
		// Here the field itself is overwritten, so later calls on this component also use scene 0.
		if ( levelIndex >= Application.levelCount )
		{
			levelIndex = 0;
		}
		
		endScreenSceneTransition.StartTransitionToScene( levelIndex );
	}

	private void Awake()
	{
		levelData = PersistantLevelDataManager.GetInstance();
		lockedStateDirty = true;
		uiMenuManager = UIMenuManager.GetInstance();
	}

	private void Update()
	{
		if (lockedStateDirty){
			lockedStateDirty = false;
			UpdateLockedState();
		}	
	}

	private void OnEnable()
	{
		lockedStateDirty = true;
	}

	public void UpdateLockedState()
	{
		// When this is false, the two elements keep whatever enabled state they already have.
		if (!updateLockedState){
			return;	
		}	

		if (levelData.LevelUnlocked(levelIndex)){
			uiElement.Enable();
			lockedUIElement.Disable();
		}else{
			uiElement.Disable();
			lockedUIElement.Enable();	
		}
	}

	private void InitialiseLocked()
	{
		// The store item is looked up once and cached, so a later change to levelIndex does not
		// refresh it.
		if (storeItem == null) {
			storeItem = levelData.GetUnlockItemForChapter( levelData.GetChapterIndex( levelIndex ) );
		}
		
		// Covers a call that arrives before Awake has cached the manager.
		if (uiMenuManager == null){
			uiMenuManager = UIMenuManager.GetInstance();
		}
	}

	public void PressedLocked()
	{
		InitialiseLocked();

		// Order matters: the start background transitions back, the store main menu is pushed
		// transitioning off, then the locked message is pushed transitioning on above it.
		uiMenuManager.TransitionMenuBackground( startScreenBackgroundMenu.name, UIMenuManager.TransitionType.Back, UIMenuManager.TransitionOptions.TransitionBoth );
		uiMenuManager.TransitionToMenu( storeMainMenu, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOffOnly );
		uiMenuManager.TransitionToMenu( lockedMessage, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOnOnly );
		UIMenu messageMenu = uiMenuManager.GetMenu( lockedMessage.name );
		if (messageMenu != null){
			MessageCallback messageCallback = messageMenu.GetComponent<MessageCallback>();
			if (messageCallback != null){
				// When the message reports back, ProceedToStore runs and hands the cached
				// storeItem to the unlock menu.
				messageCallback.SetCallback(ProceedToStore);
			}
		}
	}

	public void ProceedToStore()
	{
		UIMenu unlockMenu = uiMenuManager.GetMenu( storeUnlockMenu.name );
		if (unlockMenu != null){
			StoreMenu storeMenu = unlockMenu.GetComponent<StoreMenu>();
			if (storeMenu != null){
				// If the menu or its StoreMenu component is missing, nothing happens.
				storeMenu.LoadMenuAsync(UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth, storeItem);
			}
		}
	}
}
