/*
 * Offers a free roulette spin for a rewarded video under the placement "freeSpin". Finishing the
 * video shows a popup whose SPIN button calls RewardRoulette.FreeSpin, and skipping shows a
 * reminder. No error callback is passed, so a failed video runs nothing here.
 */
using UnityEngine;

public class RewardRouletteAdWatchFreeSpinHelper : MonoBehaviour {

    public static string PlacementID = "freeSpin";

    public void StartRewardedVideoAd()
    {
        FyberManager.ShowRewardedVideoAd(PlacementID, ShowGiftPopup, ShowCanceledPopup, null);
    }

    void GiftReward()
    {
        RewardRoulette.FreeSpin();
    }

    void ShowGiftPopup()
    {
        GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
        popup.ShowPopupAndTranslate("You have earned a\nFree Spin!", string.Empty, null, "SPIN", GiftReward, false, false);
    }

    void ShowCanceledPopup()
    {
        GenericPopup popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
        popup.ShowPopupAndTranslate("Finish a sponsored video to claim your free spin.", string.Empty, null, "OK", null, false, false);
    }
}
