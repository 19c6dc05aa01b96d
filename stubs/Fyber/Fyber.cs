// Stand-in for the Fyber ads SDK (FyberPlugin): starts, fills every ad request, and plays each ad to the end; answers arrive on later frames.
using System;

namespace FyberPlugin
{
	public enum AdFormat
	{
		INTERSTITIAL,
		VIDEO
	}

	// Builder returned by Fyber.With; Start hands back the settings it was started with.
	public class Fyber
	{
		private readonly string appId;
		private string securityToken;
		private bool manualPrecaching;

		private Fyber(string appId)
		{
			this.appId = appId;
		}

		public static Fyber With(string appId)
		{
			return new Fyber(appId);
		}

		public Fyber WithManualPrecaching()
		{
			manualPrecaching = true;
			return this;
		}

		public Fyber WithSecurityToken(string securityToken)
		{
			this.securityToken = securityToken;
			return this;
		}

		public Settings Start()
		{
			return new Settings(appId, securityToken, manualPrecaching);
		}
	}

	public class Settings
	{
		public string AppId { get; private set; }
		public string SecurityToken { get; private set; }
		public bool ManualPrecaching { get; private set; }

		internal Settings(string appId, string securityToken, bool manualPrecaching)
		{
			AppId = appId;
			SecurityToken = securityToken;
			ManualPrecaching = manualPrecaching;
		}
	}

	// The SDK's answers. Only raised when someone listens.
	public static class FyberCallback
	{
		public static event Action<string> NativeError;
		public static event Action<Ad> AdAvailable;
		public static event Action<AdFormat> AdNotAvailable;
		public static event Action<RequestError> RequestFail;
		public static event Action<Ad> AdStarted;
		public static event Action<AdResult> AdFinished;

		internal static void RaiseAdAvailable(Ad ad)
		{
			Action<Ad> handler = AdAvailable;
			if (handler != null) handler(ad);
		}

		internal static void RaiseAdStarted(Ad ad)
		{
			Action<Ad> handler = AdStarted;
			if (handler != null) handler(ad);
		}

		internal static void RaiseAdFinished(AdResult result)
		{
			Action<AdResult> handler = AdFinished;
			if (handler != null) handler(result);
		}
	}

	public class Ad
	{
		private bool started;

		public AdFormat AdFormat { get; private set; }

		internal Ad(AdFormat adFormat)
		{
			AdFormat = adFormat;
		}

		// Shows the ad: AdStarted arrives on the next frame, AdFinished (watched to the end) on the frame after.
		// An ad plays once; starting it again does nothing.
		public void Start()
		{
			if (started) return;
			started = true;
			UnityStandIn.Engine.Post(() =>
			{
				FyberCallback.RaiseAdStarted(this);
				UnityStandIn.Engine.Post(() => FyberCallback.RaiseAdFinished(new AdResult(AdFormat, "CLOSE_FINISHED")));
			});
		}
	}

	public class AdResult
	{
		public AdFormat AdFormat { get; private set; }
		public string Message { get; private set; }

		internal AdResult(AdFormat adFormat, string message)
		{
			AdFormat = adFormat;
			Message = message;
		}
	}

	public class RequestError
	{
		public string Description { get; private set; }

		internal RequestError(string description)
		{
			Description = description;
		}
	}

	// Every request is filled: AdAvailable with a fresh ad of the format arrives on the next frame.
	public class RewardedVideoRequester
	{
		public bool NotifiesUserOnCompletion { get; private set; }

		private RewardedVideoRequester() { }

		public static RewardedVideoRequester Create()
		{
			return new RewardedVideoRequester();
		}

		public RewardedVideoRequester NotifyUserOnCompletion(bool notify)
		{
			NotifiesUserOnCompletion = notify;
			return this;
		}

		public void Request()
		{
			Ad ad = new Ad(AdFormat.VIDEO);
			UnityStandIn.Engine.Post(() => FyberCallback.RaiseAdAvailable(ad));
		}
	}

	public class InterstitialRequester
	{
		private InterstitialRequester() { }

		public static InterstitialRequester Create()
		{
			return new InterstitialRequester();
		}

		public void Request()
		{
			Ad ad = new Ad(AdFormat.INTERSTITIAL);
			UnityStandIn.Engine.Post(() => FyberCallback.RaiseAdAvailable(ad));
		}
	}

	public static class FyberLogger
	{
		// The last value passed to EnableLogging (null until it is called).
		public static bool? LoggingEnabled { get; private set; }

		public static void EnableLogging(bool enable)
		{
			LoggingEnabled = enable;
		}
	}

	public static class User
	{
		// The last values passed in (null until set).
		public static bool? Iap { get; private set; }
		public static float? IapAmount { get; private set; }

		public static void SetIap(bool iap)
		{
			Iap = iap;
		}

		public static void SetIapAmount(float amount)
		{
			IapAmount = amount;
		}
	}
}
