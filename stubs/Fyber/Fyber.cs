// Stand-in for the Fyber ads SDK (FyberPlugin): starts, fills every ad request (or none, under its NoFill setting),
// and plays each ad to the end; answers arrive on later frames.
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
		// Stand-in setting: a network with nothing to show, under which every request answers that no ad is available.
		public static bool NoFill;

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

		// The answer to a request, on the next frame: a fresh ad of the format, or none under NoFill.
		internal static void Answer(AdFormat format)
		{
			Ad ad = new Ad(format);
			UnityStandIn.Engine.Post(() =>
			{
				if (Fyber.NoFill)
				{
					if (AdNotAvailable != null) AdNotAvailable(format);
				}
				else if (AdAvailable != null)
				{
					AdAvailable(ad);
				}
			});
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

		// Seconds of real time that an ad plays.
		private const float PlaySeconds = 1.0f;

		// Shows the ad: AdStarted arrives on the next frame, AdFinished (watched to the end) once it has played.
		// An ad plays once; starting it again does nothing.
		public void Start()
		{
			if (started) return;
			started = true;
			UnityStandIn.Engine.Post(() =>
			{
				FyberCallback.RaiseAdStarted(this);
				float end = UnityEngine.Time.realtimeSinceStartup + PlaySeconds;
				Action play = null;
				play = () =>
				{
					if (UnityEngine.Time.realtimeSinceStartup < end) UnityStandIn.Engine.Post(play);
					else FyberCallback.RaiseAdFinished(new AdResult(AdFormat, "CLOSE_FINISHED"));
				};
				UnityStandIn.Engine.Post(play);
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
			FyberCallback.Answer(AdFormat.VIDEO);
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
			FyberCallback.Answer(AdFormat.INTERSTITIAL);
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
