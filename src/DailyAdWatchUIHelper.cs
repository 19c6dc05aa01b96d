/*
 * Runs a daily free-coins button. It shows the button only when a rewarded video ad is cached and
 * the primary reward is due, labels it with the current best reward, and pays that reward after a
 * finished video. OnEnable subscribes to ad cache changes and requests an ad if none is loaded.
 * The manager's primary-available event refreshes the reward. On the first tap after launch or
 * resume, the button also shows while the primary reward is due, even with no cached ad.
 */
using UnityEngine;

public class DailyAdWatchUIHelper : MonoBehaviour 
{
	Reward avialableReward;
	public string placementPostfix = string.Empty;
	public string PlacementID
	{
		get
		{
			// For example, a quantity of 500 and the postfix "menu" give "freeCoins500_menu". The
			// ID changes when SetReward switches between the primary and secondary reward.
			return "freeCoins"+avialableReward.quantity + "_" + placementPostfix;
		}
	}

	public TextMesh descriptionText;
	public UIElement element;
	public AnimationClip popAnimation;

	bool placementActive = false;
	
	bool firstAttemptAtAdViewFromAppStart = true;
	bool PrimaryPrizeFirstAttempt()
	{
		return firstAttemptAtAdViewFromAppStart && CurrencyRewardedVideoAdManager.PrimaryRewardAvailable();
	}
	
	void Awake()
	{
		firstAttemptAtAdViewFromAppStart = true;
		// Removed in OnDestroy, so the static event lets go of this component once it is destroyed.
		CurrencyRewardedVideoAdManager.onPrimaryRewardAvailable += SetReward;
	}		
	
	void OnDestroy()
	{
		CurrencyRewardedVideoAdManager.onPrimaryRewardAvailable -= SetReward;
	}
	
	void OnDisable()
	{
		placementActive = false;
		FyberManager.onRewardedVideoAdChanged -= OnRewardedVideoCacheChanged;
	}

	void OnApplicationPause(bool pause)
	{
		if(!pause)
			firstAttemptAtAdViewFromAppStart = true;
	}
	
	void OnRewardedVideoCacheChanged()
	{
		// The placement is tracked once per enable, because OnDisable clears placementActive.
		if(!placementActive)
		{
			placementActive = true;

			UnityAnalyticsManager.TrackRewardedVideoPlacement(this.PlacementID);
		}

		if((FyberManager.HasRewardedVideoAd() && CurrencyRewardedVideoAdManager.PrimaryRewardAvailable()) || PrimaryPrizeFirstAttempt())
		{
			UnityAnalyticsManager.TrackRewardedVideoPresented(this.PlacementID);
			element.Enable();
		}
		else
		{
			element.Disable(true);
		}
	}
	
	void OnEnable()
	{
		FyberManager.onRewardedVideoAdChanged += OnRewardedVideoCacheChanged;
		SetReward();
		OnRewardedVideoCacheChanged();
		
		if(!FyberManager.HasRewardedVideoAd())
			FyberManager.RequestRewardedVideoAd();
	}

	void SetReward()
	{
		avialableReward = CurrencyRewardedVideoAdManager.GetBestRewardAvailable();
		
		SetCoinsText();
		
		OnRewardedVideoCacheChanged();

		if(FyberManager.HasRewardedVideoAd() && CurrencyRewardedVideoAdManager.PrimaryRewardAvailable())
		{
			// Stopping before Play restarts AdWatchPopOn from its beginning even if it is already
			// playing.
			element.animationComponent.Stop();

			element.animationComponent.Play("AdWatchPopOn");
		}
	}
	
	public void StartRewardedVideoAd()
	{
		firstAttemptAtAdViewFromAppStart = false;
		FyberManager.ShowRewardedVideoAd(this.PlacementID, ShowGiftPopup, ShowCanceledPopup);
	}
	
	void ShowGiftPopup()
	{
		var popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
		popup.ShowPopupAndTranslate("You have earned\n" + avialableReward.GetQuantityWithMint() + " Free Coins!", string.Empty, null, "CLAIM", GiftReward);
	}
	
	void ShowCanceledPopup()
	{
		var popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
		popup.ShowPopupAndTranslate("Finish a sponsored video to claim your " + avialableReward.GetQuantityWithMint() + " free coins.", string.Empty, null, "OK", null);
	}
	
	void GiftReward()
	{
		// The award runs the manager's delegate. SetReward then reads the reward again, and right
		// after a primary claim that read gives the secondary one.
		avialableReward.award();
		SetReward();
	}
	
	void SetCoinsText()
	{
		descriptionText.text = "DAILY\nr" + avialableReward.GetQuantityWithMint();
	}
}
