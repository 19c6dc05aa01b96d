// Stand-in for the Amazon In-App Purchasing plug-in (global AmazonIAP, AmazonIAPManager): the SDK is available, every SKU has a price, nothing is ever paid for; answers arrive on later frames.
using System;
using System.Collections.Generic;

public class AmazonItem
{
	public string sku;
	public string price;
}

public class AmazonReceipt
{
	public string sku;
	public string token;
}

// The SDK's answers. Only raised when someone listens.
public static class AmazonIAPManager
{
	public static event Action<AmazonReceipt> purchaseSuccessfulEvent;
	public static event Action<string> purchaseFailedEvent;
	public static event Action<bool> onSdkAvailableEvent;
	public static event Action<List<string>, List<AmazonItem>> itemDataRequestFinishedEvent;
	public static event Action itemDataRequestFailedEvent;
	public static event Action<string> onGetUserIdResponseEvent;
	public static event Action purchaseUpdatesRequestFailedEvent;
	public static event Action<List<string>, List<AmazonReceipt>> purchaseUpdatesRequestSuccessfulEvent;

	internal static void RaisePurchaseSuccessful(AmazonReceipt receipt)
	{
		Action<AmazonReceipt> handler = purchaseSuccessfulEvent;
		if (handler != null) handler(receipt);
	}

	internal static void RaisePurchaseFailed(string error)
	{
		Action<string> handler = purchaseFailedEvent;
		if (handler != null) handler(error);
	}

	internal static void RaiseSdkAvailable(bool testMode)
	{
		Action<bool> handler = onSdkAvailableEvent;
		if (handler != null) handler(testMode);
	}

	internal static void RaiseItemDataRequestFinished(List<string> unavailableSkus, List<AmazonItem> items)
	{
		Action<List<string>, List<AmazonItem>> handler = itemDataRequestFinishedEvent;
		if (handler != null) handler(unavailableSkus, items);
	}

	internal static void RaiseGetUserIdResponse(string userId)
	{
		Action<string> handler = onGetUserIdResponseEvent;
		if (handler != null) handler(userId);
	}

	internal static void RaisePurchaseUpdatesRequestSuccessful(List<string> revokedSkus, List<AmazonReceipt> receipts)
	{
		Action<List<string>, List<AmazonReceipt>> handler = purchaseUpdatesRequestSuccessfulEvent;
		if (handler != null) handler(revokedSkus, receipts);
	}
}

public static class AmazonIAP
{
	// Every SKU is offered at this price.
	public const string StandInPrice = "$0.99";
	public const string StandInUserId = "stand-in-user";

	private static bool started;
	private static int purchaseCount;
	private static readonly List<AmazonReceipt> owned = new List<AmazonReceipt>();

	// Receipts owned: only those made by CompletePurchaseForTest.
	public static IList<AmazonReceipt> OwnedReceipts
	{
		get { return owned.AsReadOnly(); }
	}

	// The game never asks for purchase updates itself: the SDK starts on the first AmazonIAP request (once a process)
	// and then, on the next frame and before that request's own answer, reports itself available (sandbox), the user id,
	// and the purchase updates: nothing revoked, the owned receipts (none unless a test completed a purchase).
	private static void EnsureStarted()
	{
		if (started) return;
		started = true;
		UnityStandIn.Engine.Post(() => AmazonIAPManager.RaiseSdkAvailable(true));
		UnityStandIn.Engine.Post(() => AmazonIAPManager.RaiseGetUserIdResponse(StandInUserId));
		UnityStandIn.Engine.Post(() => AmazonIAPManager.RaisePurchaseUpdatesRequestSuccessful(new List<string>(), new List<AmazonReceipt>(owned)));
	}

	// Next frame: itemDataRequestFinishedEvent with nothing unavailable and a priced item for each SKU asked.
	public static void initiateItemDataRequest(string[] skus)
	{
		EnsureStarted();
		List<AmazonItem> items = new List<AmazonItem>();
		if (skus != null)
		{
			foreach (string sku in skus)
			{
				items.Add(new AmazonItem { sku = sku, price = StandInPrice });
			}
		}
		UnityStandIn.Engine.Post(() => AmazonIAPManager.RaiseItemDataRequestFinished(new List<string>(), items));
	}

	// No payment is ever taken: purchaseFailedEvent arrives on the next frame.
	public static void initiatePurchaseRequest(string sku)
	{
		EnsureStarted();
		UnityStandIn.Engine.Post(() => AmazonIAPManager.RaisePurchaseFailed("purchase of " + sku + " failed: the stand-in store takes no payment"));
	}

	// Test hook, the only way a purchase succeeds: the SKU (full Amazon SKU, with the game's prefix) becomes owned at
	// once and purchaseSuccessfulEvent with its receipt arrives on the next frame.
	public static AmazonReceipt CompletePurchaseForTest(string sku)
	{
		purchaseCount++;
		AmazonReceipt receipt = new AmazonReceipt { sku = sku, token = "stand-in-token-" + purchaseCount };
		owned.Add(receipt);
		UnityStandIn.Engine.Post(() => AmazonIAPManager.RaisePurchaseSuccessful(receipt));
		return receipt;
	}
}
