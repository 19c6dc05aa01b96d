/*
 * Wraps the Fyber ad SDK in one persistent object that caches at most one interstitial and one
 * rewarded video ad in static fields and shows them on demand. Each request sets a per-format
 * "requesting" flag. The SDK's available, not-available and request-fail callbacks clear that
 * flag, and an ad starting empties the cache so the next request can proceed. Rewarded videos run
 * through a coroutine that waits behind a loading popup for a cached ad, then send the finished
 * result to one of three stored callbacks. Interstitials are held back for paying users and while
 * a countdown runs, and in the editor both formats are faked with popups.
 */
using UnityEngine;
using FyberPlugin;

public class FyberManager : MonoBehaviour
{
    //Properties
    private static FyberManager instance;

    /// <summary>
    /// Raised by the InterstitialAd setter on every assignment, even when the value is unchanged,
    /// so listeners also hear when the cache is cleared to null.
    /// </summary>
    public static System.Action onInterstitialChanged;
    private static string currentPlacement = string.Empty;
    private static Ad interstitialAd;
    private static bool requestingInterstitialAd;
    /// <summary>
    /// Seconds the interstitial countdown is reset to after a rewarded video is watched to the end;
    /// 1800 is thirty minutes.
    /// </summary>
    private static float interstitialDisabledTime = 1800.0f;
    /// <summary>
    /// Counted down in Update by Time.deltaTime. While it is above zero, RequestInterstitialAd and
    /// ShowInterstitialAd return early, so the starting 2100 holds off interstitials for about 35
    /// minutes of game time.
    /// </summary>
    public static float interstitialDelayTimer = 2100.0f;

    /// <summary>
    /// Assigning through this property rather than the field is what notifies
    /// onInterstitialChanged.
    /// </summary>
    private static Ad InterstitialAd
    {
        get { return interstitialAd; }
        set {
            if (interstitialAd != value)
            {
                interstitialAd = value;
            }
            if (onInterstitialChanged != null) onInterstitialChanged();
        }
    }

    public static bool HasInterstitialAd()
    {
        // The editor always reports an ad so the fake interstitial popup can run without the SDK.
        return interstitialAd != null || Application.isEditor;
    }

    public static System.Action onRewardedVideoAdChanged;
    private static Ad rewardedVideoAd;
    private static bool requestingRewardedVideoAd;
    private static System.Action rewardCallback;
    private static System.Action cancelledCallback;
    private static System.Action errorCallback;
    private static GenericPopup loadingPopup;

    private static Ad RewardedVideoAd
    {
        get { return rewardedVideoAd; }
        set {
            // Unlike InterstitialAd, this notifies only when the stored reference actually
            // changes.
            if (rewardedVideoAd != value)
            {
                rewardedVideoAd = value;
                if (onRewardedVideoAdChanged != null) onRewardedVideoAdChanged();
            }
        }
    }
    
    public static bool HasRewardedVideoAd()
    {
        return rewardedVideoAd != null || Application.isEditor;
    }

    void Update()
    {
        if (interstitialDelayTimer  > 0.0f)
        {
            interstitialDelayTimer -= Time.deltaTime;
        }
    }

    // Use this for initialization
    void Start()
    {
        // A second copy destroys itself before it subscribes to anything, so each handler is
        // registered once and instance always points at the first manager.
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }

        FyberLogger.EnableLogging(false);

        instance = this;

        // Kept across scene loads because the rewarded video coroutines are started on this
        // instance.
        DontDestroyOnLoad(gameObject);

        string appId = "YOUR_FYBER_APP_ID";
        string securityToken = "YOUR_FYBER_SECURITY_TOKEN";

        // Starts the SDK with the app id and security token before any requester is created.
        var fyberInstance = Fyber.With(appId)
             .WithManualPrecaching()
             .WithSecurityToken(securityToken)
             .Start();

        // Keeps the SDK user's purchase flag and spend amount matched to store data, both when it
        // loads and after each purchase.
        Store.onStoreDataLoaded += OnStoreDataLoaded;
        Store.onVendorPurchaseComplete += OnPurchaseComplete;


        FyberCallback.NativeError += OnNativeExceptionReceivedFromSDK; //Callback for native SDK errors. This listener should be placed as soon as possible in the game initialization.
        FyberCallback.AdAvailable += OnAdAvailable;
        FyberCallback.AdNotAvailable += OnAdNotAvailable;
        FyberCallback.RequestFail += OnRequestFail;
        FyberCallback.AdStarted += OnAdStarted;
        FyberCallback.AdFinished += OnAdFinished;
    }

    void OnStoreDataLoaded()
    {
        User.SetIap(Store.RealWorldPurchaseMade);
        User.SetIapAmount(Store.RealWorldUserValue);
    }

    public static void OnPurchaseComplete()
    {
        User.SetIap(Store.RealWorldPurchaseMade);
        User.SetIapAmount(Store.RealWorldUserValue);
    }

    public void OnNativeExceptionReceivedFromSDK(string message)
    {
        Debug.LogError(message, gameObject);
    }

    private void OnAdAvailable(Ad ad)
    {
        // Formats other than interstitial and video are ignored.
        switch (ad.AdFormat)
        {
            case FyberPlugin.AdFormat.INTERSTITIAL:
                InterstitialAd = ad;
                requestingInterstitialAd = false;
                break;

            case FyberPlugin.AdFormat.VIDEO:
                RewardedVideoAd = ad;
                requestingRewardedVideoAd = false;
                break;
        }
    }

    private void OnAdNotAvailable(FyberPlugin.AdFormat adFormat)
    {
        switch (adFormat)
        {
            case FyberPlugin.AdFormat.INTERSTITIAL:
                // Listeners are told the format is empty; the rewarded event fires only if an ad
                // had been cached.
                InterstitialAd = null;
                requestingInterstitialAd = false;
                break;

            case FyberPlugin.AdFormat.VIDEO:
                RewardedVideoAd = null;
                requestingRewardedVideoAd = false;
                break;
        }
    }

    bool Requesting()
    {
        return requestingInterstitialAd || requestingRewardedVideoAd;
    }

    /// <summary>
    /// The error does not say which format failed, so both pending flags are cleared and either
    /// format can be requested again.
    /// </summary>
    private void OnRequestFail(FyberPlugin.RequestError error)
    {
        requestingInterstitialAd = false;
        requestingRewardedVideoAd = false;
    }

    private void OnAdStarted(Ad ad)
    {
        
        // An ad is used up once it starts, so the cache is emptied here and the next request call
        // can fetch a fresh one.
        switch (ad.AdFormat)
        {
            case FyberPlugin.AdFormat.INTERSTITIAL:
                UnityAnalyticsManager.TrackInterstitialStarted(currentPlacement);
                InterstitialAd = null;
                break;

            case FyberPlugin.AdFormat.VIDEO:
                UnityAnalyticsManager.TrackRewardedVideoStarted(currentPlacement);
                RewardedVideoAd = null;
                break;
        }
    }

    private void OnAdFinished(AdResult result)
    {
        // Dismisses the loading popup that StartRewardedVideoAd left on screen while the video
        // plays.
        if (loadingPopup != null)
        {
            loadingPopup.Dismiss();
            loadingPopup = null;
        }

        switch (result.AdFormat)
        {
            case FyberPlugin.AdFormat.INTERSTITIAL:
                UnityAnalyticsManager.TrackInterstitialSuccess(currentPlacement);
                break;

            case FyberPlugin.AdFormat.VIDEO:
                // The message picks the outcome. "CLOSE_FINISHED" grants the reward and restarts
                // the interstitial countdown, "ERROR" runs the error callback, and any other
                // message counts as skipped. The callback that runs is then cleared, so a later
                // result cannot fire it a second time.
                if (result.Message == "CLOSE_FINISHED")
                {
                    interstitialDelayTimer = interstitialDisabledTime;
                    UnityAnalyticsManager.TrackRewardedVideoSuccess(currentPlacement);
                    if (rewardCallback != null)
                    {
                        rewardCallback();
                        rewardCallback = null;
                    }
                }
                else if (result.Message == "ERROR")
                {
                    UnityAnalyticsManager.TrackRewardedVideoFailed(currentPlacement);
                    if (errorCallback != null)
                    {
                        errorCallback();
                        errorCallback = null;
                    }
                }
                else
                {
                    UnityAnalyticsManager.TrackRewardedVideoSkipped(currentPlacement);
                    if (cancelledCallback != null)
                    {
                        cancelledCallback();
                        cancelledCallback = null;
                    }
                }
                break;
        }
    }

    public static void RequestRewardedVideoAd()
    {
        // Only one pending request and one cached ad are allowed per format; otherwise the call
        // does nothing.
        if (requestingRewardedVideoAd || rewardedVideoAd != null)
        {
            return;
        }

        requestingRewardedVideoAd = true;

        var requester = FyberPlugin.RewardedVideoRequester.Create();
        requester.NotifyUserOnCompletion(false);
        requester.Request();
    }

    public static void RequestInterstitialAd()
    {
        // Any real-money spend turns interstitials off, both for requesting and for showing.
        if (Store.RealWorldUserValue > 0.0f) return;
        if (interstitialDelayTimer > 0.0f) return;

        if (requestingInterstitialAd || interstitialAd != null )
        {
            return;
        }

        requestingInterstitialAd = true;

        var requester = FyberPlugin.InterstitialRequester.Create();
        requester.Request();
    }

    public static void ShowInterstitialAd(string placement)
    {
        if (Store.RealWorldUserValue > 0.0f) return;
        if (interstitialDelayTimer > 0.0f) return;

        // Needs an ad that is already cached (the editor always reports one); this call does not
        // request one.
        if (requestingInterstitialAd || !HasInterstitialAd())
        {
            return;
        }

        currentPlacement = placement;

        // The editor shows a popup naming the placement instead of an ad and leaves the cache
        // alone.
        if (Application.isEditor)
        {
            GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
            popup.ShowPopupAndTranslate("Fake Interstitial Ad.\nPlacement = " + currentPlacement, string.Empty, null,
                                        string.Empty, null, true, false);
        }
        else
        {
            if (InterstitialAd != null)
            {
                InterstitialAd.Start();
                // Clearing through the property after Start fires onInterstitialChanged so offers
                // can update.
                InterstitialAd = null;
            }
        }
    }

    /// <summary>
    /// Shows a cancellable loading popup and requests an ad if none is cached. It then polls each
    /// frame until the request settles, 15 seconds counted with DeltaRealtime.deltaRealtime pass,
    /// or the user dismisses the popup.
    /// </summary>
    private static System.Collections.IEnumerator StartRewardedVideoAd()
    {
        loadingPopup = GenericPopup.GetInstance("LoadingPopup", UIMenuManager.StackOptions.Pop);
        loadingPopup.Show(string.Empty, string.Empty, null, string.Empty, null, false, true);

        const float timeout = 15.0f;
        float timeoutTimer = timeout;

        if (rewardedVideoAd == null)
        {
            if (!requestingRewardedVideoAd)
            {
                RequestRewardedVideoAd();
            }

            // If the SDK never answers, the loop still ends after 15 seconds even though
            // requestingRewardedVideoAd stays true.
            while (requestingRewardedVideoAd && timeoutTimer > 0.0f && !loadingPopup.Dismissed)
            {
                timeoutTimer -= DeltaRealtime.deltaRealtime;
                yield return null;
            }
        }

        if (rewardedVideoAd != null)
        {
            // A second loading popup, shown with its last argument false, stays up until
            // OnAdFinished dismisses it.
            loadingPopup = GenericPopup.GetInstance("LoadingPopup", UIMenuManager.StackOptions.Pop);
            loadingPopup.Show(string.Empty, string.Empty, null, string.Empty, null, false, false);

            rewardedVideoAd.Start();
            RewardedVideoAd = null;
            yield break;
        }
        
        // If the popup is still open, the wait ended without an ad, so the user can decline
        // (cancelled callback) or retry. If the user dismissed the popup, the cancelled callback
        // runs directly.
        if (loadingPopup != null && !loadingPopup.Dismissed)
        {
            GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
            popup.ShowPopupAndTranslate("Sorry, No videos were found.\n\nWould you like to try again?.", "NO",
                                                    cancelledCallback, "YES", TryRewardedVideoAgain, false, false);
        }
        else
        {
            if (loadingPopup != null)
            {
                loadingPopup.Dismiss();
                loadingPopup = null;
            }

            if (cancelledCallback != null)
            {
                cancelledCallback();
                cancelledCallback = null;
            }
        }
    }

    public static void TryRewardedVideoAgain()
    {
        // Retries with the placement and callbacks stored by the previous ShowRewardedVideoAd
        // call.
        ShowRewardedVideoAd(currentPlacement, rewardCallback, cancelledCallback, errorCallback);
    }

    /// <summary>
    /// When offline, this only shows a popup whose OK runs error, with no analytics and no stored
    /// callbacks. Otherwise it overwrites the stored callbacks from any earlier call and starts a
    /// coroutine on instance, so Start must already have run.
    /// </summary>
    public static void ShowRewardedVideoAd(string placement, System.Action reward, System.Action cancelled, System.Action error = null)
    {
        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
            popup.ShowPopupAndTranslate("No internet connection.\n\nPlease connect to the internet and try again.", string.Empty, null, "OK", error, false, false);
        }
        else
        {
            UnityAnalyticsManager.TrackRewardedVideoAttempt(placement);

            currentPlacement = placement;
            rewardCallback = reward;
            cancelledCallback = cancelled;
            errorCallback = error;

            if (Application.isEditor)
            {
                instance.StartCoroutine(FakeVideoAd());
            }
            else
            {
                instance.StartCoroutine(StartRewardedVideoAd());
            }
        }
    }

    /// <summary>
    /// Editor simulation: waits two seconds behind a loading popup, or until the popup is
    /// dismissed. Holding T then simulates a cancel with a retry offer; otherwise a popup whose OK
    /// runs rewardCallback.
    /// </summary>
    static System.Collections.IEnumerator FakeVideoAd()
    {
        GenericPopup popup = GenericPopup.GetInstance("LoadingPopup", UIMenuManager.StackOptions.Pop);
        popup.Show(string.Empty, string.Empty, null, string.Empty, null, false, true);

        float delay = 2.0f;
        while (delay > 0.0f && !popup.Dismissed)
        {
            delay -= DeltaRealtime.deltaRealtime;
            yield return null;
        }

        if (Input.GetKey(KeyCode.T))
        {
            popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
            popup.ShowPopupAndTranslate("Fake video ad cancelled! Try Again?", "NO", cancelledCallback, "OK", TryRewardedVideoAgain, false, false);
        }
        else
        {
            popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
            popup.ShowPopupAndTranslate("Fake video ad finished.\n Reward granted!", string.Empty, null, "OK", rewardCallback, false, false);
        }
    }
}
