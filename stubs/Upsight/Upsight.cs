// Stand-in for the Upsight plug-in (global Upsight and UpsightManager): shows every billboard asked for until a dismiss, and records purchases reported to it; answers arrive on later frames.
using System;
using System.Collections.Generic;

public static class Upsight
{
	// What recordGooglePlayPurchase was given, one entry a call.
	public sealed class RecordedPurchase
	{
		public int quantity;
		public string currency;
		public double price;
		public double totalPrice;
		public string productId;
		public int resolution;
		public string purchaseToken;
		public string signature;
		public IDictionary<string, object> properties;
	}

	public static readonly List<RecordedPurchase> RecordedPurchases = new List<RecordedPurchase>();

	// Shows the content for the scope: it is displayed at once and onBillboardAppearEvent(scope) arrives on the next frame.
	// It stays up until UpsightManager.DismissBillboard().
	public static void prepareBillboard(string scope)
	{
		UpsightManager.Display(scope);
	}

	public static void recordGooglePlayPurchase(int quantity, string currency, double price, double totalPrice, string productId, int resolution, string purchaseToken, string signature, IDictionary<string, object> properties)
	{
		RecordedPurchases.Add(new RecordedPurchase
		{
			quantity = quantity, currency = currency, price = price, totalPrice = totalPrice, productId = productId,
			resolution = resolution, purchaseToken = purchaseToken, signature = signature, properties = properties
		});
	}
}

public static class UpsightManager
{
	public static event Action<string> onBillboardAppearEvent;
	public static event Action<string> onBillboardDismissEvent;

	private static readonly List<string> displayed = new List<string>();

	// Scopes whose content is up now, oldest first.
	public static IList<string> DisplayedBillboards
	{
		get { return displayed.AsReadOnly(); }
	}

	internal static void Display(string scope)
	{
		displayed.Add(scope);
		UnityStandIn.Engine.Post(() =>
		{
			Action<string> handler = onBillboardAppearEvent;
			if (handler != null) handler(scope);
		});
	}

	// The player closes the newest content still up: onBillboardDismissEvent(scope) arrives on the next frame.
	// Returns false (and does nothing) when no content is up.
	public static bool DismissBillboard()
	{
		if (displayed.Count == 0) return false;
		string scope = displayed[displayed.Count - 1];
		displayed.RemoveAt(displayed.Count - 1);
		UnityStandIn.Engine.Post(() =>
		{
			Action<string> handler = onBillboardDismissEvent;
			if (handler != null) handler(scope);
		});
		return true;
	}
}
