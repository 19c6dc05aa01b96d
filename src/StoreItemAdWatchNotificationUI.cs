/*
 * Shows a timed notification that offers a store item's trial in exchange for watching a rewarded
 * video. ShowNotifcation fills in the title, the icon and a description built from the pluralised
 * trial mission count, restarts the animation and records the presentation. Pressed dismisses the
 * notification and requests the video. The reward callback starts the item's trial, and the cancel
 * callback offers a popup whose OK calls Pressed again.
 */
using System;
using UnityEngine;

public class StoreItemAdWatchNotificationUI : MonoBehaviour
{
    public UIElement element;
    public  TextMesh uiTitle;
    public Renderer uiIcon;
    public  Animation animationNode;
    public float dismissAnimationeTime;
    private string animationName = string.Empty;

    StoreItem notificationStoreItem;
    public TextMesh description;
    private float maxTextWidth;
    System.Action pressedAction;
    void Awake()
    {
        animationName = animationNode.clip.name;
        maxTextWidth = TextBoundsHelper.GetTextMeshWidth(description);
    }

    /// <summary>
    /// Remaining time of the current play plus countLeft full plays: length 4, time 1.5 and
    /// countLeft 2 give 2.5 + 8 = 10.5.
    /// </summary>
    public float GetDisplayTimeLeft(int countLeft)
    {
        float timeLeft = 0;

        AnimationState state = animationNode[animationName];

        if (state == null)
            return 0;

        if (animationNode.isPlaying)
        {
            timeLeft += state.length - state.time;
        }

        timeLeft += countLeft * animationNode.clip.length;

        return timeLeft;
    }

    public void ShowNotifcation(StoreItem storeItem)
    {
        element.Enable();
        notificationStoreItem = storeItem;
        uiTitle.text = storeItem.displayTitle;

        uiIcon.sharedMaterial.SetTexture("_MainTex", storeItem.Icon);

        string des = LocalisationManager.GetPluralString(storeItem.trialMissionCount, "PLURAL_MISSION");
        des = LocalisationManager.InsertValueString(storeItem.trialDescription, des);
        description.text = TextBoundsHelper.GetTextInBounds(description, des, maxTextWidth);

        animationNode.Play();
        animationNode[animationName].time = 0;

        UnityAnalyticsManager.TrackRewardedVideoPresented(GetPlacementID(notificationStoreItem));
    }

    /// <summary>
    /// The id is built from the GameObject name, with a fixed fallback for a null item.
    /// </summary>
    public static string GetPlacementID(StoreItem notificationStoreItem)
    {
        if (notificationStoreItem == null)
            return "trial_null";

        return "trial_" + notificationStoreItem.name;
    }

    public void Pressed()
    {
        Dismiss();
        FyberManager.ShowRewardedVideoAd(
                    GetPlacementID(notificationStoreItem),
                    Reward,
                    ShowCanceledPopup);
    }

    public void Reward()
    {
        if (notificationStoreItem != null)
            notificationStoreItem.StartTrial();
    }

    void ShowCanceledPopup()
    {
        GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
        popup.ShowPopupAndTranslate("Complete a sponsored video to earn the " + notificationStoreItem.displayTitle + ".\n\nTry again?", "NO", null, "OK", Pressed, false, false);
    }

    public void Dismiss()
    {
        // Jumps the animation forward to the dismiss point, never backward, so a dismissal already
        // under way is not replayed.
        animationNode[animationName].time = Mathf.Max(animationNode[animationName].time, dismissAnimationeTime);
    }
}
