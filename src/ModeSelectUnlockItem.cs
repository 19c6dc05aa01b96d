/*
 * Shows whether a game mode button is unlocked. After each enable it compares the BodyCounter kill
 * count with the unlockKills threshold and checks store ownership. It then switches between the
 * live and locked UI elements and writes an "N kills to unlock" label. Pressing the locked element
 * opens a message menu whose callback leads to the store. Initialise lazily fetches the store item
 * and menu manager before either path uses them.
 */
using UnityEngine;

public class ModeSelectUnlockItem : MonoBehaviour {

	public TextMesh unlockText;
	public Renderer scoreText;
	
	public UIElement uiElement;
	public UIElement lockedUIIElement;
	
	public UnlockModeKills unlockKills = UnlockModeKills.Timebomb;
	public string unlockModeItem = "unlock_modes";
	
	private StatCounter bodyCounter;

	public int achievementValue;
	
	private UIMenuManager uiMenuManager;
	
	private StoreItem storeItem;

	public UIMenu startScreenBackgroundMenu;
	public UIMenu storeMainMenu;
	public UIMenu storeUnlockMenu;
	public UIMenu lockedMessage;

	/// <summary>
	/// Set by Awake and OnEnable and cleared by Update, so the button refreshes in the first Update
	/// after each enable. By then Start has found bodyCounter.
	/// </summary>
	private bool lockedStateDirty = true;

	public void Awake() {
		lockedStateDirty = true;
	}

	// Use this for initialization
	public void Start() {
		bodyCounter = CachedUniqueTagObjectMap.GetObject("BodyCounter").GetComponent<StatCounter>();
	}	
	
	private void Initialise() {
		if (storeItem == null) {
			storeItem = Store.GetStoreItem(unlockModeItem);
		}
		
		if (uiMenuManager == null) {
			uiMenuManager = UIMenuManager.GetInstance();
		}
	}

	public void UpdateButton() {
		Initialise();		
		int currentKills = bodyCounter.Count;
		// The enum value is the threshold, so Arcade (500) with 320 kills leaves 180 to go.
		int unlockKillsMinusBodies = ((int)(unlockKills) - currentKills);
		// The mode counts as unlocked with zero or fewer kills remaining, or once the store item
		// is owned. The achievement is reported with achievementValue every time the unlocked
		// state is shown.
		if (unlockKillsMinusBodies <= 0 || storeItem.GetOwned()) {
			unlockText.text = string.Empty;
			scoreText.enabled = true;
			unlockText.renderer.enabled = false;
			uiElement.Enable();
			lockedUIIElement.Disable();
			InGameAchievementManager.ReportAchievement("mode_mad", achievementValue);
		}
		else {
			// The "###,###" format adds group separators, so 1250 shows as "1,250" under a culture
			// that uses commas.
			string unlockMessage = unlockKillsMinusBodies.ToString("###,###");
			if (unlockKillsMinusBodies == 1) {
				unlockMessage += " kill";
			}
			else {
				unlockMessage += " kills";
			}
			unlockMessage += " to unlock";
			unlockText.text = unlockMessage;

			unlockText.renderer.enabled = true;
			scoreText.enabled = false;
			uiElement.Disable();
			lockedUIIElement.Enable();
		}
	}

	void Update() {
		if (lockedStateDirty) {
			lockedStateDirty = false;
			UpdateButton();
		}
	}
	
	void OnEnable() {
		lockedStateDirty = true;
	}
	
	/// <summary>
	/// Moves the background back, pushes the store main menu off and pushes the locked message on.
	/// It then finds that message's menu instance by name and gives it ProceedToStore as its
	/// callback.
	/// </summary>
	public void PressedLocked() {
		Initialise();
		uiMenuManager.TransitionMenuBackground(startScreenBackgroundMenu.name, UIMenuManager.TransitionType.Back, UIMenuManager.TransitionOptions.TransitionBoth);
		uiMenuManager.TransitionToMenu(storeMainMenu, UIMenuManager.TransitionType.Back, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOffOnly);
		uiMenuManager.TransitionToMenu(lockedMessage, UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionOnOnly);
		UIMenu lockedMessageMenu = uiMenuManager.GetMenu(lockedMessage.name);
		if (lockedMessageMenu != null) {
			MessageCallback lockedMessageMenuCallback = lockedMessageMenu.GetComponent<MessageCallback>();
			if (lockedMessageMenuCallback != null) {
				lockedMessageMenuCallback.SetCallback(ProceedToStore);
			}
		}
	}
	
	/// <summary>
	/// Uses the uiMenuManager and storeItem that Initialise filled during an earlier call such as
	/// PressedLocked.
	/// </summary>
	public void ProceedToStore() {
		UIMenu storeMenu = uiMenuManager.GetMenu(storeUnlockMenu.name);
		if (storeMenu != null) {
			StoreMenu storeMenuInstance = storeMenu.GetComponent<StoreMenu>();
			if (storeMenuInstance != null) {
				storeMenuInstance.LoadMenuAsync(UIMenuManager.StackOptions.Pop, UIMenuManager.TransitionOptions.TransitionBoth, storeItem);
			}
		}
	}
	
	public enum UnlockModeKills : int {
		Timebomb = 250,
		Arcade = 500,
		Survival = 1000,
		
		/// <summary>
		/// Max has the same value as Survival.
		/// </summary>
		Max = 1000
	}
}
