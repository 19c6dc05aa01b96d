/*
 * Logs an error and requests a rewarded video ad whenever it is enabled.
 */
using UnityEngine;

public class FyberAdCache : MonoBehaviour 
{
	void OnEnable()
	{
		Debug.LogError("I should not be used", gameObject);
		FyberManager.RequestRewardedVideoAd();
	}
}
