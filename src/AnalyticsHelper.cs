using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

/// <summary>
/// Builds the game's analytics events: how a mission went, and the parameters of a store event.
/// </summary>
public static class AnalyticsHelper
{
	public enum Condition
	{
		Accomplished,
		Continued
	}

	/// <summary>
	/// Sends "Mission_" plus the condition, e.g. "Mission_Continued", with the level's scene index.
	/// </summary>
	public static void ReportMissionEvent(int levelIndex, Condition condition)
	{
		var eventData = new Dictionary<string, object>{ {"Level", levelIndex} };
		UnityAnalytics.CustomEvent("Mission_" + condition.ToString(), eventData);
	}

	public static Dictionary<string, string> GetCustomStoreItemParameters(string moneyType, string category, string gamePhase)
	{
		return new Dictionary<string, string>{ {"Money", moneyType}, {"Category", category}, {"Game Phase", gamePhase} };
	}
}
