/*
 * Pauses the game while an Upsight billboard is shown on Google Play or iOS. It unpauses only if
 * this component did the pausing. Awake subscribes and OnDestroy unsubscribes under the same
 * platform check, so the handlers are added and removed in pairs. pausedFromHere records ownership
 * of the pause.
 */
using UnityEngine;

public class UpsightGamePauser : MonoBehaviour
{

    bool pausedFromHere = false;

    void Awake()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightManager.onBillboardAppearEvent += OnContentWillDisplay;
        UpsightManager.onBillboardDismissEvent += OnDismissedContent;
    }

    void OnDestroy()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightManager.onBillboardAppearEvent -= OnContentWillDisplay;
        UpsightManager.onBillboardDismissEvent -= OnDismissedContent;
    }

    void OnContentWillDisplay(string placement)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        pausedFromHere = true;
        PauseGameControl.PauseStatic(true, true);
    }

    void OnDismissedContent(string placementID)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        // Without this guard, a dismiss for content this component did not pause for would unpause
        // a game paused elsewhere.
        if (pausedFromHere)
        {
            pausedFromHere = false;
            PauseGameControl.PauseStatic(false, false);
        }
    }

    public void OnApplicationPause(bool pause)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        // Only the pause=true notification acts; clearing the flag stops the later dismiss event
        // from unpausing a second time.
        if (pausedFromHere && pause)
        {
            pausedFromHere = false; //This is acutally meant to be here, because it is an interruption to action
            PauseGameControl.PauseStatic(false, false);
        }
    }

}
