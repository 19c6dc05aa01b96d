/*
 * Unlocks a store item once a stat counter reaches a threshold, and reports three mode achievement
 * steps when the item is bought or gifted. Start caches the counter, and OnUpdateStoreItem sets
 * the quantity when the count is high enough.
 */
using UnityEngine;

public class UnlockModesItem : MonoBehaviour
{

    // Roughly 'number of enemies to kill'
    public ModeSelectUnlockItem.UnlockModeKills unlockThreshold = ModeSelectUnlockItem.UnlockModeKills.Survival;
    StoreItem storeItem = null;

    StatCounter bodyCounter = null;

    // Use this for initialization
    void Start()
    {

        bodyCounter = CachedUniqueTagObjectMap.GetObject("BodyCounter").GetComponent<StatCounter>();

    }

    public void OnUpdateStoreItem()
    {
        storeItem = GetComponent<StoreItem>();
        
        // The enum value cast to int is the required count; until Start has run, bodyCounter is
        // null and nothing unlocks.
        if(bodyCounter != null && bodyCounter.Count >= (int)unlockThreshold) {

			storeItem.SetQuantity(1);

		}

    }

    public void OnStoreItemPurchased(StoreItem item)
    {

        InGameAchievementManager.ReportAchievement("mode_mad", 1);
        InGameAchievementManager.ReportAchievement("mode_mad", 2);
        InGameAchievementManager.ReportAchievement("mode_mad", 3);

    }

    public void OnStoreItemGifted(StoreItem item)
    {
        // Gifting reuses the purchase path, passing the cached storeItem rather than the argument.
        OnStoreItemPurchased(storeItem);
    }

}
