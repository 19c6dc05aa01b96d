/*
 * Pauses the game while a Fyber ad plays in Google Play and iOS builds and resumes it afterwards;
 * on other platforms every handler returns at once. pausedFromHere ensures it undoes only a pause
 * it started itself. The resume happens when the ad finishes or when the application pauses,
 * whichever comes first.
 */
using UnityEngine;

public class FyberGamePauser : MonoBehaviour
{	
	bool pausedFromHere = false;
	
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

		pausedFromHere = true;
		PauseGameControl.PauseStatic(true, true);
	}

	void OnAdFinished (FyberPlugin.AdResult result)
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		if(pausedFromHere)
		{
			pausedFromHere = false;
			PauseGameControl.PauseStatic(false, false);
		}
	}
	
	public void OnApplicationPause(bool pause)
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		// Resuming here clears the flag, so a later AdFinished does not resume a second time.
		if(pausedFromHere && pause)
		{
			pausedFromHere = false;
			PauseGameControl.PauseStatic(false, false);
		}
	}
}
