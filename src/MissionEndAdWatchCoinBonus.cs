/*
 * Offers a rewarded-video coin bonus at mission end. While enabled, it follows FyberManager's
 * rewarded ad change event and shows the offer only when an ad is cached and the bonus has not
 * been claimed since the last mission completed. Enabling it also requests an ad if none is
 * cached. Watching a video awards the current best reward and hides the offer until the next
 * mission completes.
 */
using UnityEngine;

public class MissionEndAdWatchCoinBonus : MonoBehaviour
{
    public TextMesh descriptionText;
    public UIElement element;
    public AnimationClip popAnimation;
    private Reward reward;
    private bool placementActive;
    private bool rewardAvailable = true;

    /// <summary>
    /// The placement name carries the amount, so analytics can tell offers apart; a
    /// GetQuantityWithMint of 50 gives "missionBonusCoins50".
    /// </summary>
    public string PlacementID { get { return "missionBonusCoins" + reward.GetQuantityWithMint().ToString(); } }

    void Awake()
    {
        MissionEvents.onMissionComplete += OnMissionComplete;
        reward = CurrencyRewardedVideoAdManager.GetBestRewardAvailable();
        SetCoinsText();
    }

    void OnDestroy()
    {
        MissionEvents.onMissionComplete -= OnMissionComplete;
    }

    void OnMissionComplete()
    {
        rewardAvailable = true;
    }

    void OnDisable()
    {
        // Reset so the placement is tracked again the next time the offer is enabled.
        placementActive = false;
        FyberManager.onRewardedVideoAdChanged -= OnRewardedVideoCacheChanged;
    }

    void OnRewardedVideoCacheChanged()
    {
        // The placement is tracked once per enable, on the first cache check.
        if (!placementActive)
        {
            placementActive = true;
            UnityAnalyticsManager.TrackRewardedVideoPlacement(PlacementID);
        }

        if (rewardAvailable && FyberManager.HasRewardedVideoAd())
        {
            reward = CurrencyRewardedVideoAdManager.GetBestRewardAvailable();
            UnityAnalyticsManager.TrackRewardedVideoPresented(PlacementID);
            SetCoinsText();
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
        // Runs right away so the element matches the current cache before any change event
        // arrives.
        OnRewardedVideoCacheChanged();

        if (!FyberManager.HasRewardedVideoAd())
        {
            FyberManager.RequestRewardedVideoAd();
        }
    }

    public void StartRewardedVideoAd()
    {
        FyberManager.ShowRewardedVideoAd(PlacementID, GiftReward, ShowCanceledPopup, null);
    }

    void ShowCanceledPopup()
    {
        GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);

        // The primary quantity gets "daily" wording here and in SetCoinsText.
        if (reward.quantity == CurrencyRewardedVideoAdManager.primaryAdWatchRewardQuantity)
        {
            popup.ShowPopupAndTranslate("Finish a sponsored video to claim your daily " + reward.GetQuantityWithMint().ToString() + " bonus coins.", string.Empty, null, "OK", null, false, false);
        }
        else
        {
            popup.ShowPopupAndTranslate("Finish a sponsored video to claim your " + reward.GetQuantityWithMint().ToString() + " bonus coins.", string.Empty, null, "OK", null, false, false);
        }
    }

    void GiftReward()
    {
        // Keeps the offer hidden until OnMissionComplete sets this again.
        rewardAvailable = false;
        reward.award();
        reward = CurrencyRewardedVideoAdManager.GetBestRewardAvailable();
        element.Disable(true);
    }

    void SetCoinsText()
    {
        if (reward.quantity == CurrencyRewardedVideoAdManager.primaryAdWatchRewardQuantity)
        {
            descriptionText.text = "DAILY\nr" + reward.GetQuantityWithMint().ToString();
        }
        else
        {
            descriptionText.text = "BONUS\nr" + reward.GetQuantityWithMint().ToString();
        }
    }
}
