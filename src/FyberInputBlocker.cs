/*
 * Blocks input while Fyber ad content is showing in Google Play and iOS builds. Ad start and
 * finish callbacks raise and lower a count of ads on screen. While that count is above zero, each
 * Update marks every entry in InputManager.inputData as processed.
 */
using UnityEngine;

public class FyberInputBlocker : MonoBehaviour 
{
	int displayingContentCount;

	void Awake()
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		FyberPlugin.FyberCallback.AdStarted += OnAdStarted;	
		FyberPlugin.FyberCallback.AdFinished += OnAdFinished;
	}
	
	void OnDestroy()
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		FyberPlugin.FyberCallback.AdStarted -= OnAdStarted;
		FyberPlugin.FyberCallback.AdFinished -= OnAdFinished;
	}
	
	void OnAdStarted (FyberPlugin.Ad ad)
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		displayingContentCount++;
	}

	void OnAdFinished (FyberPlugin.AdResult result)
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		displayingContentCount--;

		// The count is held at zero so that a finish with no matching start cannot push it
		// negative, which would leave input unblocked during the next ad.
		if(displayingContentCount < 0)
			displayingContentCount = 0;
	}
	
	public void Update()
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		if(displayingContentCount > 0)
		{
			var inputData = InputManager.inputData;

			for(int i = 0; i < inputData.Count; i++)
			{
				inputData[i].processed = true;
			}
		}
	}
}
