using UnityEngine;
using UnityStandIn;
using Xunit;

public class InitialisationTests
{
	// The boot scene's controller spawns its prefabs once, keeps them across loads and calls each post-load callback once.
	[Fact]
	public void BootSpawnsPrefabsAndCallsPostLoadOnce()
	{
		int postLoads = 0;
		GameObject prefab = Engine.Prefab("Manager");
		prefab.tag = "Manager";
		World.Start(() =>
		{
			InitialisationParameters parameters = World.Add<InitialisationParameters>("Spawn Manager");
			parameters.prefab = prefab;
			InitialisationController controller = World.Add<InitialisationController>("Init");
			controller.initialisationOrder = new[] { parameters };
			InitialisationController.RegisterPostLoadMessageObject(() => postLoads++);
		});
		Engine.AddScene(1, "Level", () => World.Add<InitialisationController>("Level Init").initialisationOrder = new InitialisationParameters[0]);
		Application.LoadLevel(1);
		World.Run(0.5f);

		Assert.Single(GameObject.FindGameObjectsWithTag("Manager"));
		Assert.Equal(GameObject.Find("Init").transform, GameObject.FindWithTag("Manager").transform.parent);
		Assert.Equal(2, postLoads);
		Assert.False(World.ErrorLogged());
	}

	// An entry that may not instantiate and finds no tagged object is skipped: the next entry still spawns.
	// An untagged cached object is refused with a warning.
	[Fact]
	public void InactiveEntryWithNoTaggedObjectIsSkipped()
	{
		GameObject missing = Engine.Prefab("Missing");
		missing.tag = "Missing";
		GameObject prefab = Engine.Prefab("Manager");
		prefab.tag = "Manager";
		World.Start(() =>
		{
			InitialisationParameters skipped = World.Add<InitialisationParameters>("Spawn Missing");
			skipped.prefab = missing;
			skipped.activated = false;
			InitialisationParameters parameters = World.Add<InitialisationParameters>("Spawn Manager");
			parameters.prefab = prefab;
			World.Add<InitialisationController>("Init").initialisationOrder = new[] { skipped, parameters };
			World.Add<CachedTag>("Untagged Cached");
		});

		Assert.NotNull(GameObject.FindWithTag("Manager"));
		Assert.False(World.ErrorLogged());
		Assert.Contains(Engine.Log, line => line.StartsWith("Warning") && line.Contains("No tag on cachedTag"));
	}

	// A clip of the given length, added to the animation under its name as the asset holds it.
	private static AnimationClip Clip(Animation animation, string name, float length)
	{
		AnimationClip clip = new AnimationClip { name = name, length = length };
		animation.AddClip(clip, name);
		return clip;
	}

	// The example's boot scene on the given platform: the controller spawns the menus, the audio and the level
	// data the splash reads; the splash's clips last 2 s (each splash) and 1 s (off); scene 1 holds "Start".
	private static SplashScreenControl Boot(Platform platform)
	{
		SplashScreenControl splash = null;
		World.Start(() =>
		{
			Platforms.platform = platform;
			Engine.Layers[8] = Constants.Layers.Disabled;
			GameObject ui = Engine.Prefab("UI");
			ui.tag = "UI";
			ui.AddComponent<InputManager>();
			ui.AddComponent<DeltaRealtime>();
			UIMenuManager menus = ui.AddComponent<UIMenuManager>();
			menus.menuTransform = ui.transform;
			menus.menusPrefabs = new GameObject[0];
			menus.hideAllOnStart = true;
			menus.menus = new UIMenu[2];
			string[] names = { "StartScreenBlank", "StartScreen" };
			for (int i = 0; i < names.Length; i++)
			{
				menus.menus[i] = new GameObject(names[i]).AddComponent<UIMenu>();
				menus.menus[i].transform.parent = ui.transform;
				Animation animation = menus.menus[i].gameObject.AddComponent<Animation>();
				menus.menus[i].transitions = new[] { new UIMenu.UIMenuTransition(UIMenuManager.TransitionType.Forward, new[] { Clip(animation, names[i] + "On", 0.5f) }, new[] { Clip(animation, names[i] + "Off", 0.5f) }) };
			}
			GameObject audio = Engine.Prefab("Audio");
			audio.tag = "Audio";
			audio.AddComponent<AudioVolumeControl>();
			InitialisationController init = World.Add<InitialisationController>("Initialisation");
			init.initialisationOrder = new[] { LevelTests.Spawn(init, ui), LevelTests.Spawn(init, audio), LevelTests.Spawn(init, LevelTests.LevelsPrefab()) };

			splash = World.Add<SplashScreenControl>("Splash");
			splash.animationComponent = splash.gameObject.AddComponent<Animation>();
			splash.priraRiaSplashScreenAnimation = Clip(splash.animationComponent, "SplashOn", 2.0f);
			splash.lanriVikSplashScreenAnimation = Clip(splash.animationComponent, "SplashOnAlternative", 2.0f);
			splash.splashScreenOffAnimation = Clip(splash.animationComponent, "SplashOff", 1.0f);
			splash.lanriVikPlatforms = new[] { Platform.iOS };
			splash.audioComponent = splash.gameObject.AddComponent<AudioSource>();
			splash.splashAudioListener = splash.gameObject.AddComponent<AudioListener>();
			splash.splashCamera = splash.gameObject.AddComponent<Camera>();
			splash.loadingAnimationComponent = World.Add<Animation>("Loading");
			splash.loadOff = Clip(splash.loadingAnimationComponent, "LoadingOff", 0.5f);
		});
		Engine.AddScene(1, "MainMenu", () => World.Add<AudioListener>("Listener").transform.parent = new GameObject("Start").transform);
		return splash;
	}

	// On Google Play the splash plays the priraRia clip and, once it and the off clip have run (3.1 s), the
	// StartScreen menu is on top; on iOS (a lanriVik platform) the lanriVik clip plays instead.
	[Fact]
	public void SplashPlaysThePlatformsClipThenShowsTheStartScreen()
	{
		SplashScreenControl splash = Boot(Platform.GooglePlay);
		World.Run(0.1f);
		Assert.True(splash.animationComponent.IsPlaying("SplashOn"));
		Assert.False(splash.animationComponent.IsPlaying("SplashOnAlternative"));
		World.Run(2.8f);
		Assert.NotEqual("StartScreen", UIMenuManager.GetInstance().GetCurrentMenu().name);
		World.Run(0.3f);
		Assert.Equal("StartScreen", UIMenuManager.GetInstance().GetCurrentMenu().name);
		Assert.False(World.ErrorLogged());

		splash = Boot(Platform.iOS);
		World.Run(0.1f);
		Assert.True(splash.animationComponent.IsPlaying("SplashOnAlternative"));
		Assert.False(splash.animationComponent.IsPlaying("SplashOn"));
	}
}
