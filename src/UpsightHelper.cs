/*
 * Sends game events to Upsight billboard placements on Google Play and iOS, and does nothing on
 * other platforms. The instance methods forward to PlayHavenRequestContentStatic, which prepares
 * the billboard named by the placement enum. A static flag records whether a purchase happened
 * between StoreEnter and StoreExit, which chooses the Purchased or Browsed placement on exit.
 * TrackPurchaseMade sets that flag and records the Google Play purchase.
 */
using UnityEngine;
using Prime31;

public class UpsightHelper : MonoBehaviour
{
    /// <summary>
    /// Being static, the flag is shared across instances; StoreEnter and StoreExit both reset it.
    /// </summary>
    static bool purchaseMadeThisEnter = false;

    public void PlayHavenRequestContent(UpsightConstants.PlacementId placementId)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightHelper.PlayHavenRequestContentStatic(placementId);
    }

    public void MoreGamesEntered()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightHelper.PlayHavenRequestContentStatic(UpsightConstants.PlacementId.Moregames);
    }

    public void AbortMission()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightHelper.PlayHavenRequestContentStatic(UpsightConstants.PlacementId.Death);

    }

    public static void PlayHavenRequestContentStatic(UpsightConstants.PlacementId placementId)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        // The placement name is the enum member's ToString, so renaming a member changes the
        // string sent.
        Upsight.prepareBillboard(placementId.ToString());

    }

    public static void StoreEnter()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        UpsightHelper.purchaseMadeThisEnter = false;
        UpsightHelper.PlayHavenRequestContentStatic(UpsightConstants.PlacementId.Store);
    }

    public static void StoreExit()
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        // For example, StoreEnter then StoreExit with no TrackPurchaseMade between them requests
        // Browsed.
        if (!purchaseMadeThisEnter)
        {
            UpsightHelper.PlayHavenRequestContentStatic(UpsightConstants.PlacementId.Browsed);
        }
        else
        {
            UpsightHelper.PlayHavenRequestContentStatic(UpsightConstants.PlacementId.Purchased);
        }

        purchaseMadeThisEnter = false;

    }

    public static void TrackPurchaseMade(GooglePurchase purchase, StoreItem item)
    {
        if (Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
        {
            return;
        }

        // The flag is set before the try block, so it still counts if recording throws or item is
        // null.
        UpsightHelper.purchaseMadeThisEnter = true;
        try
        {

            // Any state not listed keeps 0, the same code as Purchased.
            int purchaseState = 0;
            switch (purchase.purchaseState)
            {

                case GooglePurchase.GooglePurchaseState.Purchased:
                    purchaseState = 0;
                    break;
                case GooglePurchase.GooglePurchaseState.Canceled:
                    purchaseState = 1;
                    break;
            case GooglePurchase.GooglePurchaseState.Refunded:
                purchaseState = 2;
                break;
            }
            
            if(item != null){

                // Nothing is recorded without an item; the local price is passed for both price
                // arguments.
                Upsight.recordGooglePlayPurchase(1, item.currency, item.realWorldLocalPrice, item.realWorldLocalPrice, purchase.productId, purchaseState, purchase.purchaseToken, purchase.signature, null);
            }
        }
        catch (System.Exception e)
        {
            // Exceptions are logged and swallowed, so a recording failure does not reach the
            // caller.
            Debug.Log("An Exception was caught with: " + e.Message);
        }
    }

}
