/*
 * Opens external web pages (store listings, more-games pages, social feeds, help) with
 * Application.OpenURL, some choosing the address from Platforms.platform. Each static method holds
 * the behaviour and has an instance wrapper that forwards to it, so it can be called on a placed
 * component as well as statically. Several launches first report an achievement through
 * InGameAchievementManager. A coroutine can also delay a launch until the game leaves fullscreen.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Launch web pages.
/// </summary>
public class LaunchWebPages : MonoBehaviour
{
	/// <summary>
	/// When true, this component takes the static instance in Awake even if another one already
	/// holds it; otherwise only the first Awake to run sets it.
	/// </summary>
	public bool preferedInstance = false;
	
	private static LaunchWebPages instance = null;
	
	void Awake()
	{
		if (preferedInstance)
		{
			instance = this;	
		}
		
		if (instance == null)
		{
			instance = this;	
		}
	}

    /// <summary>
    /// Launchs the app store page.
    /// </summary>
	public static void LaunchAppStorePageStatic()
	{
		// The platform checks are independent ifs; a platform matching none of them opens nothing.
		if (Platforms.platform == Platform.GooglePlay)
		{
			Application.OpenURL ("https://market.android.com/details?id=YOUR_PACKAGE_ID");	
		}
		if (Platforms.platform == Platform.Amazon)
		{
			Application.OpenURL ("http://www.amazon.com/gp/mas/dl/android?p=YOUR_PACKAGE_ID/");	
		}
		if (Platforms.platform == Platform.iOS)
		{
			Application.OpenURL ("https://itunes.apple.com/us/app/major-mayhem/idYOUR_APP_ID?mt=8&uo=4&at=YOUR_AFFILIATE_TOKEN");
		}
	}
	
	/// <summary>
	/// Launch the Google Play store Page.	
	/// </summary>
	public void LaunchGooglePlayStorePage()
	{
		// Forwards to the static version so the call can also be made on this component.
		LaunchGooglePlayStorePageStatic();
	}
	
	public static void LaunchGooglePlayStorePageStatic()
	{
		Application.OpenURL ("http://links.example/googleplay");	
	}
	
	/// <summary>
	/// Launch the iOS store page.
	/// </summary>
	public void LaunchiOSStorePage()
	{
		LaunchiOSStorePageStatic();
	}
	
	public static void LaunchiOSStorePageStatic()
	{
		Application.OpenURL ("http://links.example/ios");	
	}
	
	public void LaunchAppStorePage()
	{
		LaunchAppStorePageStatic();
	}
	
	/// <summary>
	/// Launchs the publisher's more games page.
	/// </summary>
	public static void LaunchLanriVikMoreGamesStatic()
	{
		// The achievement is reported before the platform checks, so it counts even on platforms
		// where no page opens.
		InGameAchievementManager.ReportAchievement("avid_gamer", 1);
		if (Platforms.platform == Platform.GooglePlay)
		{
			Application.OpenURL ("http://market.android.com/developer?pub=Example+Publisher");
		}
		if (Platforms.platform == Platform.Amazon)
		{
			Application.OpenURL ("http://www.amazon.com/s/ref=bl_sr_mobile-apps?_encoding=UTF8&field-brandtextbin=Example%20Publisher&node=2350149011");
		}
	}
			
	public void LaunchLanriVikMoreGames()
	{
		LaunchLanriVikMoreGamesStatic();
	}	
	
	public static void LaunchPriraRiaGamesStatic()
	{
		InGameAchievementManager.ReportAchievement("avid_gamer", 1);
		if (Platforms.platform == Platform.GooglePlay)
		{
			Application.OpenURL ("http://www.studio.example/appservices/moregamesandroid.html");
		}
		if (Platforms.platform == Platform.Amazon)
		{
			Application.OpenURL ("http://www.studio.example/appservices/moregamesamazon.html");
		}
	}
	
	public void LaunchPriraRiaGames()
	{
		LaunchPriraRiaGamesStatic();
	}
	
	public static void LaunchFacebookPageStatic()
	{
		string facebookURL = "http://www.facebook.com/pages/Major-Mayhem/YOUR_PAGE_ID";
		// Opening this page counts toward two achievements on each call.
		InGameAchievementManager.ReportAchievement("community", 1);
		InGameAchievementManager.ReportAchievement("share", 1);

		Application.OpenURL (facebookURL);
	}
	
	/// <summary>
	/// Waits the fixed delay, then keeps waiting while the game is fullscreen, for up to maxWait
	/// seconds, both in real time.
	/// </summary>
	public IEnumerator LaunchPageAfterWindowed(string page, float timeout, float maxWait)
	{
		// Real time, so the delay also runs out while the game is paused with time scale 0.
		while (timeout > 0)
		{
			// Subtracts the capped real-time frame delta, then yields one frame; a timeout of zero
			// or less skips this loop entirely.
			timeout -= DeltaRealtime.deltaRealtimeCapped;
			yield return null;
		}
	
		// The page opens as soon as the game is windowed or maxWait has run out, so the coroutine
		// cannot wait forever; it has to be started with StartCoroutine for these waits to happen.
		while (Screen.fullScreen && maxWait > 0)
		{
			maxWait -= DeltaRealtime.deltaRealtimeCapped;
			yield return null;
		}
		
		Application.OpenURL(page);
	}
	
	public void LaunchFacebookPage()
	{
		LaunchFacebookPageStatic();
	}
	
	public static void LaunchTwitterFeedStatic()
	{
		string twitterURL = "http://twitter.com/YOUR_TWITTER_HANDLE";
		InGameAchievementManager.ReportAchievement("community", 1);
		InGameAchievementManager.ReportAchievement("share", 1);
		Application.OpenURL (twitterURL);
	}
	
	public void LaunchTwitterFeed()
	{
		LaunchTwitterFeedStatic();
	}
	
	public void LaunchMacHelpAndTips()
	{
		LaunchMacHelpAndTipsStatic();
	}
	
	/// <summary>
	/// Private, so it is reachable only through the instance method above.
	/// </summary>
	private static void LaunchMacHelpAndTipsStatic()
	{
		string helpAndTipsMacURL = "http://www.studio.example/appservices/majormayhempcmachelp.html";

		Application.OpenURL (helpAndTipsMacURL);
	}
	
	public void LaunchSteamGreenlight()
	{
		LaunchSteamGreenlightStatic();
	}
	
	private static void LaunchSteamGreenlightStatic()
	{
		string steamGreenlightURL = "http://steamcommunity.com/sharedfiles/filedetails/?id=YOUR_GREENLIGHT_ID";
		// The achievement is reported before the page is opened.
		InGameAchievementManager.ReportAchievement ("greenlight", 1);
		Application.OpenURL (steamGreenlightURL);
	}
}
