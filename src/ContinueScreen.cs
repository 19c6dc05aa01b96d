/*
 * Runs the countdown shown after the player dies and offers three ways out: a paid continue from
 * the store, a rewarded video for a free revive, or giving up. ResetScreen must run each time the
 * screen opens, because it fetches the store item and sets the timer that Update then counts down,
 * one heartbeat per interval. Continue, GiveUp and StartFreeReviveAd each first clear the counting
 * flag so Update stops. When a video is cancelled, ResetScreen runs again and restarts the full
 * countdown.
 */
using UnityEngine;

public class ContinueScreen : MonoBehaviour
{
	public int beatsToContinue = 10;
	public float redTextTimeLeft = 3f;
	public float beatInterval = 1f;
	public string continueDisplayPrefix = "CONTINUES: ";
	public string continueItemID = "continues_1";
	public string buttonTextWithContinues = "HELL YES";
	public string buttonTextNoContinues = "YES";
	public Material counterNormal;
	public Material counterRunningLow;
	public Animation counterAnimation;
	public TextMesh counterText;
	public TextMesh continuesDisplayText;
	public TextMesh continueButtonText;
	public UIElement freeReviveButton;
	public UIMenu continueMenu;
	public UIMenu hud;
	public UIMenu scoreTally;
	public UIMenu missionFailedScreen;
	public AudioClip heartBeat;
	public AudioClip continueSound;
	private float timeLeft;
	/// <summary>
	/// Time of the last heartbeat on the countdown clock; a new beat fires once timeLeft has fallen
	/// a full interval below it.
	/// </summary>
	private float lastBeat;
	private int beatsLeft;
	private StoreItem continueStoreItem;
	private bool counting = true;
	/// <summary>
	/// Starts true, so the placement is reported only on the first cache change after the component
	/// has been disabled and enabled again.
	/// </summary>
	private bool placementActive = true;

	public string PlacementID
	{
		get { return "freeRevive"; }
	}

	void Update()
	{
		if ( !counting )
		{
			return;
		}
		
		timeLeft -= DeltaRealtime.deltaRealtimeCapped;
		
		// With 10 beats at 1 s, ResetScreen sets both timeLeft and lastBeat to 10. Once timeLeft
		// falls to 9, the test 10 >= 9 + 1 passes, lastBeat becomes 9 and the counter shows 9. At
		// most one beat fires per frame.
		if ( lastBeat >= timeLeft + beatInterval )
		{
			lastBeat -= beatInterval;
			beatsLeft--;
			counterAnimation.Play();
			audio.PlayOneShot( heartBeat );
			// With redTextTimeLeft 3 and a 1 s interval, the beat that sets lastBeat to 3, showing
			// 3, switches to the running-low material; ResetScreen switches it back.
			if ( lastBeat <= redTextTimeLeft )
			{
				counterText.renderer.sharedMaterial = counterRunningLow;
			}
			counterText.text = beatsLeft.ToString();
		}
		
		if ( timeLeft < 0 )
		{
			GiveUp();
		}
	}

	void OnEnable()
	{
		FyberManager.onRewardedVideoAdChanged += OnRewardedVideoCacheChanged;
	}
	
	void OnDisable()
	{
		// Cleared so that the next cache change after re-enabling reports the placement again.
		placementActive = false;
		FyberManager.onRewardedVideoAdChanged -= OnRewardedVideoCacheChanged;
	}

	/// <summary>
	/// Runs on every cache change while enabled, so the free revive button follows video
	/// availability even while the screen is open; a player who owns continues never gets it.
	/// </summary>
	void OnRewardedVideoCacheChanged()
	{
		if( !placementActive )
		{
			placementActive = true;
			UnityAnalyticsManager.TrackRewardedVideoPlacement( PlacementID );
		}
		
		if( FyberManager.HasRewardedVideoAd() && ( continueStoreItem == null || continueStoreItem.GetQuantity() <= 0 ) )
		{
			UnityAnalyticsManager.TrackRewardedVideoPresented( PlacementID );
			freeReviveButton.Enable();
		}
		else
		{
			freeReviveButton.Disable( true );
		}
	}

	public void ResetScreen()
	{
		counting = true;
		
		// Fetched again on every reset, so the quantity shown reflects continues bought or used
		// since the last time.
		continueStoreItem = Store.GetStoreItem( continueItemID );
		beatsLeft = beatsToContinue;
		timeLeft = beatsToContinue * beatInterval;
		lastBeat = timeLeft;
		
		// Reset counter display
		counterText.renderer.sharedMaterial = counterNormal;
		counterText.text = beatsLeft.ToString();
		
		counterAnimation.Play();
		
		int quantity = continueStoreItem.GetQuantity();
		if ( quantity > 0 )
		{
			continuesDisplayText.text = continueDisplayPrefix + quantity.ToString();
			continueButtonText.text = buttonTextWithContinues;
			// Owning continues hides the free revive button at once instead of waiting for a cache
			// event.
			freeReviveButton.Disable( true );
		}
		else
		{
			continuesDisplayText.text = "r" + Wallet.GetCoins().ToString();
			continueButtonText.text = buttonTextNoContinues + " " + continueStoreItem.GetCostText();
			// Calls the cache handler directly so the button matches the current video
			// availability without waiting for the next change event.
			OnRewardedVideoCacheChanged();
		}
	}
	
	public void GiveUp()
	{
		// Stops Update first, so a later frame with negative time cannot call GiveUp a second
		// time.
		counting = false;
		
		MissionEvents.OnMissionFailed();
		
		FyberManager.ShowInterstitialAd( "game_over" );
		AnalyticsGamePhase.SetNewPhaseStatic( AnalyticsGamePhase.GamePhase.End_Mission_Screens );
		// Modes with a Medal tally go to the mission failed screen and all others go to the score
		// tally; both transitions clear the menu stack.
		if ( GameModeManager.GetTallyScreenType() == GameModeSettings.TallyScreenType.Medal )
		{
			continueMenu.TransitionToMenu( missionFailedScreen,
				UIMenuManager.TransitionType.Forward,
				UIMenuManager.StackOptions.Clear,
				UIMenuManager.TransitionOptions.TransitionBoth );
		}
		else
		{
			continueMenu.TransitionToMenu( scoreTally,
					UIMenuManager.TransitionType.Forward,
					UIMenuManager.StackOptions.Clear,
					UIMenuManager.TransitionOptions.TransitionBoth );
		}
	}

	public void StartFreeReviveAd()
	{
		// Pauses the countdown while the video plays. Finishing it leads to the gift popup, whose
		// PLAY runs Continue; cancelling leads to a popup whose OK restarts the countdown through
		// ResetScreen.
		counting = false;
		FyberManager.ShowRewardedVideoAd(
			PlacementID,
			ShowGiftPopup,
			ShowCanceledPopup );
	}

	private void ShowGiftPopup()
	{
		GenericPopup popup = GenericPopup.GetInstance( UIMenuManager.StackOptions.Pop );
		popup.ShowPopupAndTranslate( "You have earned a\nFree Revive!", string.Empty, null, "PLAY", Continue, false, false );
	}

	private void ShowCanceledPopup()
	{
		GenericPopup popup = GenericPopup.GetInstance( UIMenuManager.StackOptions.Pop );
		popup.ShowPopupAndTranslate( "Finish a sponsored video to claim you free revive.", string.Empty, null, "OK", ResetScreen, false, false );
	}

	public void ContinuePressed()
	{
		// If UseItem returns false, nothing changes and the countdown keeps running.
		if( continueStoreItem.UseItem() )
		{
			Continue();
		}
	}

	void Continue()
	{
		counting = false;
		
		MissionEvents.OnMissionContinue();
		continueMenu.TransitionToMenu( hud,
			UIMenuManager.TransitionType.Forward,
			UIMenuManager.StackOptions.Clear,
			UIMenuManager.TransitionOptions.TransitionBoth );
		
		// The respawn and late-respawn messages go to the object registered under the Player tag,
		// in that order.
		GameObject player = CachedUniqueTagObjectMap.GetObject( "Player" );
		player.gameObject.SendMessage( "OnRespawn", true );
		player.gameObject.SendMessage( "OnRespawnLate", true );
		
		// Sets the difficulty factor to zero, so the difficulty count reads 0 until later levels
		// raise the factor again.
		GameModeManager.ContinueUsed();
		audio.PlayOneShot( continueSound );
		
		InGameAchievementManager.ReportAchievement( "continue", 1 );
		AnalyticsHelper.ReportMissionEvent( Application.loadedLevel, AnalyticsHelper.Condition.Continued );
	}
}
