// Stand-in for Unity Analytics 1.x (UnityEngine.Cloud.Analytics): sends nothing, records every call with its values for a caller to read.
using System.Collections.Generic;

namespace UnityEngine.Cloud.Analytics
{
	public enum LogLevel
	{
		Disable
	}

	public enum AnalyticsResult
	{
		Ok
	}

	public static class UnityAnalytics
	{
		public sealed class LogLevelCall
		{
			public LogLevel level;
			public bool flag;
		}

		public sealed class CustomEventCall
		{
			public string name;
			public IDictionary<string, object> parameters;	// a copy taken at the call (null if none was given)
		}

		public sealed class TransactionCall
		{
			public string productId;
			public decimal amount;
			public string currency;
			public string receiptPurchaseData;
			public string signature;
		}

		// One entry a call, in call order.
		public static readonly List<string> StartSDKCalls = new List<string>();
		public static readonly List<LogLevelCall> SetLogLevelCalls = new List<LogLevelCall>();
		public static readonly List<CustomEventCall> CustomEvents = new List<CustomEventCall>();
		public static readonly List<TransactionCall> Transactions = new List<TransactionCall>();

		public static AnalyticsResult StartSDK(string projectId)
		{
			StartSDKCalls.Add(projectId);
			return AnalyticsResult.Ok;
		}

		public static void SetLogLevel(LogLevel level, bool flag)
		{
			SetLogLevelCalls.Add(new LogLevelCall { level = level, flag = flag });
		}

		/// <summary>
		/// Every call here gives Ok, whatever the name or data, unlike the real SDK, whose calls
		/// can return other AnalyticsResult values.
		/// </summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			CustomEvents.Add(new CustomEventCall { name = customEventName, parameters = eventData == null ? null : new Dictionary<string, object>(eventData) });
			return AnalyticsResult.Ok;
		}

		public static AnalyticsResult Transaction(string productId, decimal amount, string currency, string receiptPurchaseData, string signature)
		{
			Transactions.Add(new TransactionCall { productId = productId, amount = amount, currency = currency, receiptPurchaseData = receiptPurchaseData, signature = signature });
			return AnalyticsResult.Ok;
		}
	}
}
