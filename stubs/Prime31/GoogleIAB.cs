// Stand-in for Prime31's Google Play In-App Billing plug-in (namespace Prime31): billing is supported, every SKU has a price, nothing is ever paid for; answers arrive on later frames.
using System;
using System.Collections.Generic;

namespace Prime31
{
	public class GooglePurchase
	{
		public enum GooglePurchaseState
		{
			Purchased,
			Canceled,
			Refunded
		}

		public string productId { get; set; }
		public GooglePurchaseState purchaseState { get; set; }
		public string purchaseToken { get; set; }
		public string signature { get; set; }
		public string originalJson { get; set; }
	}

	public class GoogleSkuInfo
	{
		public string productId { get; set; }
		public string price { get; set; }
		public long priceAmountMicros { get; set; }
		public string priceCurrencyCode { get; set; }
		public string description { get; set; }
	}

	// The SDK's answers. Only raised when someone listens.
	public static class GoogleIABManager
	{
		public static event Action billingSupportedEvent;
		public static event Action<string> billingNotSupportedEvent;
		public static event Action<string, string> purchaseCompleteAwaitingVerificationEvent;
		public static event Action<GooglePurchase> purchaseSucceededEvent;
		public static event Action<string, int> purchaseFailedEvent;
		public static event Action<List<GooglePurchase>, List<GoogleSkuInfo>> queryInventorySucceededEvent;
		public static event Action<string> queryInventoryFailedEvent;

		internal static void RaiseBillingSupported()
		{
			Action handler = billingSupportedEvent;
			if (handler != null) handler();
		}

		internal static void RaisePurchaseSucceeded(GooglePurchase purchase)
		{
			Action<GooglePurchase> handler = purchaseSucceededEvent;
			if (handler != null) handler(purchase);
		}

		internal static void RaisePurchaseFailed(string productId, int quantity)
		{
			Action<string, int> handler = purchaseFailedEvent;
			if (handler != null) handler(productId, quantity);
		}

		internal static void RaiseQueryInventorySucceeded(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
		{
			Action<List<GooglePurchase>, List<GoogleSkuInfo>> handler = queryInventorySucceededEvent;
			if (handler != null) handler(purchases, skus);
		}

		internal static void RaiseQueryInventoryFailed(string error)
		{
			Action<string> handler = queryInventoryFailedEvent;
			if (handler != null) handler(error);
		}
	}

	public static class GoogleIAB
	{
		// Every SKU is offered at this price.
		public const long StandInPriceMicros = 990000;
		public const string StandInPrice = "$0.99";
		public const string StandInCurrency = "USD";

		private static bool bound;
		private static int purchaseCount;
		private static readonly List<GooglePurchase> owned = new List<GooglePurchase>();

		// Purchases owned and not consumed: only those made by CompletePurchaseForTest.
		public static IList<GooglePurchase> OwnedPurchases
		{
			get { return owned.AsReadOnly(); }
		}

		public static bool AutoVerifySignatures { get; private set; }

		// Binds the billing service; billingSupportedEvent arrives on the next frame.
		public static void init(string publicKey)
		{
			bound = true;
			UnityStandIn.Engine.Post(GoogleIABManager.RaiseBillingSupported);
		}

		public static void unbindService()
		{
			bound = false;
		}

		public static void setAutoVerifySignatures(bool shouldVerify)
		{
			AutoVerifySignatures = shouldVerify;
		}

		// Next frame: queryInventorySucceededEvent with the owned purchases and a priced entry for each SKU asked
		// (queryInventoryFailedEvent if init was not called).
		public static void queryInventory(string[] skus)
		{
			if (!bound)
			{
				UnityStandIn.Engine.Post(() => GoogleIABManager.RaiseQueryInventoryFailed("billing service not bound"));
				return;
			}
			List<GooglePurchase> purchases = new List<GooglePurchase>(owned);
			List<GoogleSkuInfo> infos = new List<GoogleSkuInfo>();
			if (skus != null)
			{
				foreach (string sku in skus)
				{
					infos.Add(new GoogleSkuInfo { productId = sku, price = StandInPrice, priceAmountMicros = StandInPriceMicros, priceCurrencyCode = StandInCurrency, description = sku });
				}
			}
			UnityStandIn.Engine.Post(() => GoogleIABManager.RaiseQueryInventorySucceeded(purchases, infos));
		}

		// No payment is ever taken: purchaseFailedEvent(sku, 1) arrives on the next frame.
		public static void purchaseProduct(string sku)
		{
			UnityStandIn.Engine.Post(() => GoogleIABManager.RaisePurchaseFailed(sku, 1));
		}

		public static void consumeProduct(string sku)
		{
			owned.RemoveAll(p => p.productId == sku);
		}

		// Test hook, the only way a purchase succeeds: the SKU (as sent to Google, e.g. with the game's "mm" prefix)
		// becomes owned at once and purchaseSucceededEvent with a Purchased purchase arrives on the next frame.
		public static GooglePurchase CompletePurchaseForTest(string sku)
		{
			purchaseCount++;
			string token = "stand-in-token-" + purchaseCount;
			GooglePurchase purchase = new GooglePurchase
			{
				productId = sku, purchaseState = GooglePurchase.GooglePurchaseState.Purchased, purchaseToken = token,
				signature = "stand-in-signature",
				originalJson = "{\"productId\":\"" + sku + "\",\"purchaseState\":0,\"purchaseToken\":\"" + token + "\"}"
			};
			owned.Add(purchase);
			UnityStandIn.Engine.Post(() => GoogleIABManager.RaisePurchaseSucceeded(purchase));
			return purchase;
		}
	}
}
