using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Sends the game's store events to Unity Analytics, as UnityAnalyticsManager does for ads.
/// </summary>
public static class AnalyticsManager
{
	/// <summary>
	/// One custom event named eventName, carrying the item, the detail and every custom parameter.
	/// </summary>
	public static void OnStoreItemEvent(string eventName, string eventValue, string eventDetail, Dictionary<string, string> parameters)
	{
		var eventData = new Dictionary<string, object>{ {"Item", eventValue}, {"Detail", eventDetail} };
		foreach (KeyValuePair<string, string> parameter in parameters)
		{
			eventData[parameter.Key] = parameter.Value;
		}
		UnityAnalytics.CustomEvent(eventName, eventData);
	}
}
