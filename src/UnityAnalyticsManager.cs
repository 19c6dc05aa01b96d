/*
 * A persistent MonoBehaviour that starts the analytics SDK when it wakes. Static helpers each send
 * one custom event for a step of the interstitial or rewarded-video ad flow. Every event carries
 * exactly one parameter, the placement name, under the same key. The helpers need no instance, so
 * any code can call them directly.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Cloud.Analytics;

public class UnityAnalyticsManager : MonoBehaviour
{
	const string projectId = "YOUR_UNITY_ANALYTICS_PROJECT_ID";
	/// <summary>
	/// Dictionary key shared by every event below, so placements can be grouped across all ad
	/// events under one name.
	/// </summary>
	const string placementParameter = "Placement";

	/// <summary>
	/// DontDestroyOnLoad keeps this object alive across scene loads. Logging is turned off before
	/// StartSDK runs, so startup messages are suppressed as well.
	/// </summary>
	void Awake()
	{
		DontDestroyOnLoad(gameObject);
		UnityAnalytics.SetLogLevel (LogLevel.Disable, true);
		UnityAnalytics.StartSDK (projectId);
	}

	/// <summary>
	/// Interstitial events use the Ad_I_ prefix; rewarded-video events below use Ad_RV_.
	/// </summary>
	public static void TrackInterstitialStarted(string placement)
	{
		const string eventName = "Ad_I_Started";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	public static void TrackInterstitialSuccess(string placement)
	{
		const string eventName = "Ad_I_Completed";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	public static void TrackRewardedVideoPresented(string placement)
	{
		const string eventName = "Ad_RV_Presented";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	/// <summary>
	/// Like the other helpers, this builds a fresh single-entry dictionary on every call.
	/// </summary>
	public static void TrackRewardedVideoPlacement(string placement)
	{
		const string eventName = "Ad_RV_Placement";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	public static void TrackRewardedVideoAttempt(string placement)
	{
		const string eventName = "Ad_RV_Attempt";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	/// <summary>
	/// Presented, Placement, Attempt, Started, then Completed, Failed or Skipped name the
	/// rewarded-video steps; the code reports whichever one a caller invokes and enforces no order
	/// among them.
	/// </summary>
	public static void TrackRewardedVideoStarted(string placement)
	{
		const string eventName = "Ad_RV_Started";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	public static void TrackRewardedVideoSuccess(string placement)
	{
		const string eventName = "Ad_RV_Completed";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	public static void TrackRewardedVideoFailed(string placement)
	{
		const string eventName = "Ad_RV_Failed";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}

	public static void TrackRewardedVideoSkipped(string placement)
	{
		const string eventName = "Ad_RV_Skipped";
		var parameters = new Dictionary<string, object>{ {placementParameter, placement} };
		UnityAnalytics.CustomEvent (eventName, parameters);
	}
}
