/*
 * Picks which coin reward a rewarded video pays: a large primary reward once per period counted
 * from Wallet.dailyRewardTime, or else a smaller secondary one. Awake and Start fill the two
 * shared static Reward structs, including the award delegates that add coins and save the wallet.
 * The primary award also restamps the claim time and offers a reminder notification. Update
 * watches for the primary reward becoming due again and raises onPrimaryRewardAvailable once for
 * each change from unavailable to available.
 */
using System;
using UnityEngine;

public struct Reward

{
	public int quantity;
	public Action award;

	public int GetQuantityWithMint()
	{
		return quantity;
	}
}

public class CurrencyRewardedVideoAdManager : MonoBehaviour
{
    public static Action onPrimaryRewardAvailable;
    static Action onPrimaryRewardAvailableInternal;

    static public int primaryAdWatchRewardQuantity   = 500;
    static public int secondaryAdWatchRewardQuantity = 100;

    static private bool wasPrimaryRewardAvailable = true;

    /// <summary>
    /// Reward is a struct, so GetBestRewardAvailable hands out a copy, but its award delegate reads
    /// quantity from these static fields when it runs.
    /// </summary>
    static Reward primary = new Reward();
    static Reward secondary = new Reward();

    static int hoursBetweenPrimaryRewards = 24;

    static double primaryActivatedBufferTime = 1;

    static public Reward GetBestRewardAvailable()
    {
        // This checks TotalSeconds and PrimaryRewardAvailable checks TotalHours, but both reach
        // zero at the same instant, so the two always agree.
        if (GetTimeToNextPrimaryReward().TotalSeconds <= 0)

            return primary;

        return secondary;
    }

    static TimeSpan GetTimeToNextPrimaryReward()
    {
        if (Application.isEditor || DebugConfigs.debugConfig == DebugConfig.Test)
        {
            // In the editor or the Test debug config the period counts in seconds, so with 24 the
            // primary reward returns 24 seconds after a claim, with no early buffer.
            return Wallet.dailyRewardTime.AddSeconds(hoursBetweenPrimaryRewards) - DateTime.UtcNow;
        }

        // The buffer makes the primary reward due early: with 24 and 1, a claim at 08:00 UTC
        // unlocks it at 07:00 UTC the next day.
        return Wallet.dailyRewardTime.AddHours(hoursBetweenPrimaryRewards - primaryActivatedBufferTime) - DateTime.UtcNow;
    }

    static public bool PrimaryRewardAvailable()
    {
        return GetTimeToNextPrimaryReward().TotalHours <= 0;
    }

    void Awake()
    {
        SetPrimaryReward(primaryAdWatchRewardQuantity);
        
        secondary.quantity = secondaryAdWatchRewardQuantity;
        // The delegate reads secondary.quantity when it runs, so a later change to the quantity is
        // what gets paid.
        secondary.award = () =>
        {
            Wallet.AddCoins(secondary.quantity);
			Wallet.SaveWallet();
        };

        ClearNotifications();
    }

    void ClearNotifications()
    {
    }

    void OnApplicationPause(bool pause)
    {
        if (pause) return;

        ClearNotifications();
    }

    // Use this for initialization
    void Start()
    {
        SetPrimaryReward(primaryAdWatchRewardQuantity);
        wasPrimaryRewardAvailable = PrimaryRewardAvailable();
    }
	
	void SetPrimaryReward(int quantity)
    {
        primary.quantity = quantity;
        primary.award = () =>
        {
            // Stamping the time first makes the availability check below return false, so that
            // Update can detect the next unlock.
            Wallet.dailyRewardTime = DateTime.UtcNow;
            Wallet.AddCoins(primary.quantity);
            wasPrimaryRewardAvailable = PrimaryRewardAvailable();
			Wallet.SaveWallet();

            var popup = GenericPopup.GetInstance(UIMenuManager.StackOptions.Pop);
            popup.ShowPopupAndTranslate("Next daily " + primary.GetQuantityWithMint() + " Coins reward in 24 hours.\n\nWould you like a reminder?", "NO", null, "YES", SetReminder);
        };
    }

    void SetReminder()
    {
        var message = "Collect your free daily " + primaryAdWatchRewardQuantity + " coins reward!";

        // With 24 hours this is 23.75 * 3600 = 85500 seconds.
        var delay = (int)((hoursBetweenPrimaryRewards - 0.25) * 60 * 60); // set up the reminder a quarter hour early just in case we want to give a bonus for it

        SimpleAndroidNotifications.SendNotification(string.Empty, string.Empty, message, delay);
    }

    // Update is called once per frame
    void Update()
    {
        // wasPrimaryRewardAvailable starts true and is reset in Start and after each claim, so the
        // event fires only when the reward goes from unavailable to available.
        if (!wasPrimaryRewardAvailable && PrimaryRewardAvailable())
        {
            wasPrimaryRewardAvailable = true;
            if (onPrimaryRewardAvailable != null) onPrimaryRewardAvailable();
        }
    }
}
