using UnityEngine;
using UnityStandIn;
using Xunit;

public class GameplayTests
{
	// A grenade readied by the grenade button, aimed by a touch and thrown as the touch ends lands on
	// the touched point at the end of its flight and explodes when its fuse burns down; the button then
	// readies another, which explodes too.
	[Fact]
	public void ThrownGrenadeFollowsTheArcAndExplodesAfterItsFuse()
	{
		GameObject explosion = Engine.Prefab("Explosion");
		GameObject shellPrefab = Engine.Prefab("Grenade");
		shellPrefab.AddComponent<Rigidbody>();
		Grenade fuse = shellPrefab.AddComponent<Grenade>();
		fuse.fuseTime = 1.0f;
		fuse.explosionEffect = explosion;
		explosion.tag = "Explosion";
		GameObject line = Engine.Prefab("Trajectory");
		line.AddComponent<LineRenderer>();
		line.AddComponent<TrajectoryLine>();
		PlayersGrenade thrower = null;
		GameObject gun = null;
		InvokerComponent button = null;
		World.Start(() =>
		{
			World.Add<InputManager>("Input").inputType = InputManager.InputType.TouchInput;
			World.Add<DynamicBin>("Bin");
			Camera cam = World.Add<Camera>("Camera");
			GameObject player = new GameObject("Player");
			new GameObject("Wrist_Left").transform.parent = player.transform;
			player.transform.position = new Vector3(0.0f, 1.0f, 0.0f);
			player.AddComponent<Animation>();
			PlayerAnimation animation = player.AddComponent<PlayerAnimation>();
			animation.animations = new PlayerAnimationSet();
			animation.animations.clips = new[] { new AnimationClip { name = "Throw", length = 0.8f } };
			gun = new GameObject("Gun");
			gun.transform.parent = player.transform;
			player.AddComponent<PlayerShooting>().currentGun = gun.AddComponent<PlayerGun>();
			thrower = player.AddComponent<PlayersGrenade>();
			thrower.enabled = false;
			thrower.cam = cam;
			thrower.maxDistance = 10;
			thrower.grenade = new BallisticShellParameters();
			thrower.grenade.shellPrefab = shellPrefab;
			thrower.grenade.trajectoryLinePrefab = line;
			thrower.grenade.flightTime = 1.0f;
			button = World.Add<InvokerComponent>("Grenade Button");
			button.invoker.calls = new[] { new Invoker.Call { target = player, methodName = "SwapToGrenade" } };
		});
		button.Fire();
		Assert.False(gun.activeSelf);
		World.Run(0.3f);
		GameObject shell = thrower.grenade.ShellInstance;
		Touch touch = new Touch { position = new Vector2(Screen.width / 2, Screen.height / 2), phase = TouchPhase.Began };
		Input.touches = new[] { touch };
		World.Run(0.4f);
		// The line drawn while aiming ends on the aimed point: with nothing hit, maxDistance along the
		// touch's ray from the camera's near plane.
		Vector3 target = new Vector3(0.0f, 0.0f, 10.3f);
		LineRenderer drawn = GameObject.Find("Trajectory(Clone)").GetComponent<LineRenderer>();
		Assert.True((drawn.GetPosition(drawn.positionCount - 1) - target).magnitude < 0.01f);
		touch.phase = TouchPhase.Ended;
		Input.touches = new[] { touch };
		World.Run(World.Frame);
		Input.touches = new Touch[0];

		Assert.Null(thrower.grenade.ShellInstance);
		World.Run(0.9f);
		Assert.True(shell.activeSelf);
		Assert.Null(GameObject.Find("Explosion(Clone)"));
		World.Run(0.15f);
		Assert.False(shell.activeSelf);
		// Within the distance the grenade flies in a frame, as the fuse is checked once a frame.
		Assert.True((GameObject.Find("Explosion(Clone)").transform.position - target).magnitude < 0.75f);
		// The throw is over: the gun is back and the grenade control off.
		Assert.True(gun.activeSelf);
		Assert.False(thrower.enabled);

		// The button readies a second grenade, thrown the same way; its line, the first one back from the
		// pool, is drawn out again from the hand.
		button.Fire();
		World.Run(0.3f);
		touch.phase = TouchPhase.Began;
		Input.touches = new[] { touch };
		World.Run(World.Frame);
		Assert.Same(drawn, GameObject.Find("Trajectory(Clone)").GetComponent<LineRenderer>());
		Assert.True((drawn.GetPosition(drawn.positionCount - 1) - target).magnitude > 5.0f);
		World.Run(0.4f);
		touch.phase = TouchPhase.Ended;
		Input.touches = new[] { touch };
		World.Run(World.Frame);
		Input.touches = new Touch[0];
		World.Run(1.05f);
		Assert.Equal(2, GameObject.FindGameObjectsWithTag("Explosion").Length);
		Assert.True(gun.activeSelf);
		Assert.False(World.ErrorLogged());
	}

	// A round launched with no target to follow flies on straight along its line after its arc ends.
	[Fact]
	public void GrenadeRoundFliesStraightAfterItsArc()
	{
		GrenadeRound round = null;
		World.Start(() =>
		{
			round = World.Add<GrenadeRound>("Round");
			round.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		});
		round.Launch(new Vector3(0.0f, 0.0f, 10.0f), null, 0, PlayerGun.WeaponType.Rifle);
		World.Run(2.0f);
		Assert.Equal(0.0f, round.transform.position.y, 3);
		Assert.True(round.transform.position.z > 19.0f);
	}

	// The hit that kills an enemy drops its item and tells the hostage zone, which frees the way on;
	// later hits on the body drop and tell nothing more.
	[Fact]
	public void KilledEnemyDropsItsItemAndTellsItsHostageZone()
	{
		GameObject coin = Engine.Prefab("Coin");
		coin.tag = "Coin";
		Health charlie = null;
		HostageZone zone = null;
		GameObject trigger = null;
		PlayerMovement hero = null;
		World.Start(() =>
		{
			GameObject player = new GameObject("Player");
			player.tag = "Player";
			hero = player.AddComponent<PlayerMovement>();
			hero.enabled = false;
			trigger = new GameObject("Trigger");
			zone = World.Add<HostageZone>("Zone");
			zone.relatedTriggersToDisable = new[] { trigger };
			charlie = World.Add<Health>("Charlie");
			charlie.tag = "Charlie";
			charlie.transform.parent = zone.transform;
			charlie.transform.position = new Vector3(3.0f, 0.0f, 5.0f);
			DropItem drop = charlie.gameObject.AddComponent<DropItem>();
			drop.dropOnDeath = true;
			drop.dropObjects = new[] { coin };
			drop.dropOffset = Vector3.up;
		});
		PlayerMovement.MovementState? heroState = null;
		hero.stateChanged += state => heroState = state;

		charlie.TakeDamage(60.0f, false);
		World.Run(World.Frame);
		Assert.True(charlie.Alive());
		Assert.Empty(GameObject.FindGameObjectsWithTag("Coin"));
		Assert.True(trigger.activeSelf);

		charlie.TakeDamage(60.0f, false);
		charlie.TakeDamage(60.0f, false);
		World.Run(World.Frame);
		Assert.False(charlie.Alive());
		Assert.Equal(new Vector3(3.0f, 1.0f, 5.0f), Assert.Single(GameObject.FindGameObjectsWithTag("Coin")).transform.position);
		Assert.False(trigger.activeSelf);
		Assert.False(zone.enabled);
		Assert.Equal(PlayerMovement.MovementState.Running, heroState);
		Assert.False(World.ErrorLogged());
	}

	// An enemy whose armour drop has no power-up drop to hand off to drops nothing while the player's
	// armour is full.
	[Fact]
	public void ArmourDropWithoutPowerupDropsNothingAtFullArmour()
	{
		GameObject armour = Engine.Prefab("Armour");
		armour.tag = "Armour";
		Health charlie = null;
		World.Start(() =>
		{
			GameObject player = new GameObject("Player");
			player.tag = "Player";
			player.AddComponent<PlayerArmourController>().armour = 3;
			charlie = World.Add<Health>("Charlie");
			DropArmour drop = charlie.gameObject.AddComponent<DropArmour>();
			drop.dropOnDeath = true;
			drop.dropObjects = new[] { armour };
		});
		charlie.TakeDamage(100.0f, false);
		World.Run(World.Frame);
		Assert.False(charlie.Alive());
		Assert.Empty(GameObject.FindGameObjectsWithTag("Armour"));
		Assert.False(World.ErrorLogged());
	}

	// Each enemy killed counts on the body counter, and the kill that reaches a mode's threshold unlocks
	// its button on the mode select menu.
	[Fact]
	public void EnemyKillsUnlockAMode()
	{
		GameObject charlie = Engine.Prefab("Charlie");
		charlie.tag = "Charlie";
		charlie.AddComponent<Health>();
		ModeSelectUnlockItem timebomb = null;
		World.Start(() =>
		{
			StoreItem unlock = World.Add<StoreItem>("Unlock Modes");
			unlock.storeItemID = "unlock_modes";
			unlock.transform.parent = World.Add<Store>("Store").transform;
			StatCounter bodies = World.Add<StatCounter>("Body Counter");
			bodies.tag = "BodyCounter";
			bodies.statID = StatisticsManager.StatID.BodyCount;
			timebomb = World.Add<ModeSelectUnlockItem>("Timebomb");
			timebomb.unlockText = World.Add<MeshRenderer>("Kills To Unlock").gameObject.AddComponent<TextMesh>();
			timebomb.scoreText = World.Add<MeshRenderer>("Score");
			timebomb.uiElement = World.Add<UIElement>("Button");
			timebomb.lockedUIIElement = World.Add<UIElement>("Locked Button");
		});
		Assert.Equal("250 kills to unlock", timebomb.unlockText.text);
		Assert.Equal(UIElement.UIElementState.Disabled, timebomb.uiElement.State);
		for (int kills = 0; kills < 250; kills++)
		{
			GameObject enemy = ObjectPoolManager.InstantiatePooled(charlie, Vector3.zero, Quaternion.identity);
			enemy.GetComponent<Health>().TakeDamage(100.0f, false);
			ObjectPoolManager.DestroyPooled(enemy);
		}
		// The mode select menu shown again.
		timebomb.gameObject.SetActive(false);
		timebomb.gameObject.SetActive(true);
		World.Run(World.Frame);
		Assert.Equal(string.Empty, timebomb.unlockText.text);
		Assert.Equal(UIElement.UIElementState.Normal, timebomb.uiElement.State);
		Assert.Equal(UIElement.UIElementState.Disabled, timebomb.lockedUIIElement.State);
		Assert.False(World.ErrorLogged());
	}

	// A timer set to repeat twice fires when its time is up and on each of its two repeats, then stops; after
	// the first firing, the total time left counts the one repeat left.
	[Fact]
	public void TimerWithTwoRepeatsFiresThreeTimes()
	{
		StatCounter fired = null;
		Timer timer = null;
		World.Start(() =>
		{
			timer = World.Add<Timer>("Timer");
			timer.useTimeLimit = true;
			timer.timeLimit = 0.5f;
			timer.repeatCount = 2;
			fired = timer.gameObject.AddComponent<StatCounter>();
			timer.onElapesed = timer.gameObject.AddComponent<InvokerComponent>();
			timer.onElapesed.invoker.calls = new[] { new Invoker.Call { target = timer.gameObject, methodName = "Increment" } };
		});
		World.Run(0.6f);
		Assert.Equal(timer.timeTillElapesed + 0.5f, timer.timeTillElapesedTotal, 4);
		World.Run(11.0f);
		Assert.Equal(3, fired.Count);
		Assert.False(World.ErrorLogged());
	}

	// A dramatic moment slows time down, and the game comes back to normal speed after it.
	[Fact]
	public void DramaticSlowTimeSlowsTimeAndReturnsToNormal()
	{
		DramaticSlowTime dramatic = null;
		World.Start(() =>
		{
			World.Add<InitialisationController>("Init").initialisationOrder = new InitialisationParameters[0];
			World.Add<SlowTimeController>("Slow Time");
			World.Add<Animation>("Camera Movement").tag = "CameraMovement";
			GameObject focus = new GameObject("Temp Focus");
			focus.tag = "TempFocus";
			focus.AddComponent<FollowXYZs>();
			focus.AddComponent<TempFocus>();
			dramatic = World.Add<DramaticSlowTime>("Dramatic");
			dramatic.focusObjects = new[] { new GameObject("Boss") };
			dramatic.delay = 0.5f;
		});
		World.Run(0.4f);
		Assert.Equal(1.0f, Time.timeScale);
		World.Run(0.5f);
		Assert.Equal(dramatic.timeScaleTarget, Time.timeScale, 4);
		World.Run(2.5f);
		Assert.Equal(1.0f, Time.timeScale);
		Assert.False(World.ErrorLogged());
	}

	// A group follower that smooths in LateUpdate snaps to the group at once on ResetPosition; a destroyed
	// member then leaves the average, so the target follows the one left.
	[Fact]
	public void GroupFollowerResetsAndSkipsDestroyedMembers()
	{
		FollowXYZs follow = null;
		World.Start(() =>
		{
			follow = World.Add<FollowXYZs>("Follower");
			follow.target = follow.transform;
			follow.followWhen = FollowXYZs.FollowWhen.LateUpdate;
			follow.useOffset = false;
			follow.smoothFollow = true;
			follow.smoothingWeight = 0.1f;
			follow.followObjects = new[] { new GameObject("A"), new GameObject("B") };
		});
		follow.followObjects[0].transform.position = new Vector3(4, 0, 0);
		follow.followObjects[1].transform.position = new Vector3(8, 0, 0);
		follow.ResetPosition(true, true, true);
		Assert.Equal(6.0f, follow.transform.position.x, 4);
		Object.Destroy(follow.followObjects[1]);
		follow.smoothFollow = false;
		World.Run(0.1f);
		Assert.Equal(4.0f, follow.transform.position.x, 4);
	}

	// Smoothing over one 0.1 s frame takes a LateFixedUpdate follower (once per physics step) about as far as
	// a LateUpdate one (once per frame).
	[Fact]
	public void LateFixedFollowerSmoothsOverItsPhysicsSteps()
	{
		FollowXYZ[] followers = new FollowXYZ[2];
		Transform leader = null;
		World.Start(() =>
		{
			leader = new GameObject("Leader").transform;
			for (int i = 0; i < 2; i++)
			{
				followers[i] = World.Add<FollowXYZ>("Follower " + i);
				followers[i].target = followers[i].transform;
				followers[i].followObject = leader;
				followers[i].followWhen = i == 0 ? FollowXYZ.FollowWhen.LateUpdate : FollowXYZ.FollowWhen.LateFixedUpdate;
				followers[i].smoothFollow = true;
				followers[i].smoothingWeight = 0.5f;
			}
		});
		leader.position = new Vector3(10, 0, 0);
		Engine.Run(1, 0.1f);
		Assert.InRange(followers[1].transform.position.x - followers[0].transform.position.x, -0.1f, 0.1f);
	}

	// A trail that has faded out goes back to the pool and is the one the next trail reuses; one still
	// fading is not.
	[Fact]
	public void RecycledTrailsAreReused()
	{
		GameObject trail = Engine.Prefab("Trail");
		trail.AddComponent<TrailRenderer>().time = 1.0f;
		trail.AddComponent<RecycleObject>().delay = 0.5f;
		TrailManager trails = null;
		World.Start(() =>
		{
			World.Add<DynamicBin>("Bin");
			trails = World.Add<TrailManager>("Bullet");
			trails.trailPrefab = trail;
		});
		GameObject first = trails.StartNewTrail();
		GameObject second = trails.StartNewTrail();
		Assert.NotSame(first, second);
		World.Run(1.1f);
		Assert.False(first.activeSelf);
		Assert.True(second.activeSelf);

		Assert.Same(first, trails.StartNewTrail());
		Assert.True(first.activeSelf);
		Assert.Equal(trails.transform, first.transform.parent);
		trails.KillTrail();
		World.Run(World.Frame);
		Assert.False(first.activeSelf);
		Assert.False(World.ErrorLogged());
	}

	// A level's medals: each threshold beaten earns one, progress runs from the last medal's threshold
	// to the next (full once past it), and arcade has none.
	[Fact]
	public void LevelMedalsFollowTheThresholds()
	{
		LevelData level = null;
		World.Start(() => level = World.Add<LevelData>("Level"));
		level.Initialise();

		Assert.Equal(0, level.GetMedalEarnedCount(0, GameModes.Story));
		Assert.Equal(2, level.GetMedalEarnedCount(500, GameModes.Story));
		Assert.Equal(3, level.GetMedalEarnedCount(1000, GameModes.Story));
		Assert.Equal(0, level.GetMedalEarnedCount(1000, GameModes.Arcade));
		Assert.True(level.GetMedalIndexEarned(500, GameModes.Story, 1));
		Assert.False(level.GetMedalIndexEarned(500, GameModes.Story, 2));
		Assert.Equal(0.5f, level.GetCurrentMedalPercentage(749, 2, GameModes.Story));
		Assert.Equal(1.0f, level.GetCurrentMedalPercentage(800, 1, GameModes.Story));
		Assert.Equal(3, level.GetMaxMedals(GameModes.Story));
	}

	// A player stepping into a cover point is told so and is held in cover. The cover point stays in use
	// while one of its trigger zones is open; once the last closes, it moves to the Disabled layer after
	// its delay, not before, and tells the player.
	[Fact]
	public void CoverIsDisabledAfterItsLastZoneCloses()
	{
		Cover cover = null;
		CoverUser player = null;
		World.Start(() =>
		{
			Engine.Layers[8] = Constants.Layers.Disabled;
			cover = World.Add<Cover>("Cover Point");
			cover.gameObject.AddComponent<BoxCollider>();
			cover.coverDisabledDelay = 1.0f;
			player = World.Add<CoverUser>("Player");
			player.gameObject.AddComponent<BoxCollider>();
		});
		// Two zones open, and the physics engine reports the player inside the cover point's trigger.
		cover.AddZone();
		cover.AddZone();
		cover.SendMessage("OnTriggerEnter", player.GetComponent<Collider>());
		Assert.True(cover.HasObjectInCover());
		Assert.Same(cover, player.entered);

		cover.RemoveZone();
		World.Run(1.5f);
		Assert.Equal(0, cover.gameObject.layer);
		cover.RemoveZone();
		World.Run(0.9f);
		Assert.Equal(0, cover.gameObject.layer);
		World.Run(0.2f);
		Assert.Equal(8, cover.gameObject.layer);
		Assert.Same(cover, player.disabled);
		Assert.False(World.ErrorLogged());
	}

	// A bomb set for 90 seconds, with the player in cover, is silent as it starts counting and ticks once its time
	// is under a minute.
	[Fact]
	public void TimebombTicksOnlyUnderAMinute()
	{
		TimebombTimer timer = null;
		World.Start(() =>
		{
			Cover cover = World.Add<Cover>("Cover Point");
			timer = World.Add<TextMesh>("Timer").gameObject.AddComponent<FastDigits>().gameObject.AddComponent<TimebombTimer>();
			timer.timeLimit = 90.0f;
			timer.disabledLayer = 1 << 8;
			timer.uiElement = timer.gameObject.AddComponent<UIElement>();
			timer.audioSource = timer.gameObject.AddComponent<AudioSource>();
			timer.tickSound = new AudioClip();
			cover.SendMessage("CoverEnter", new GameObject("Player"));
		});
		World.Run(1.0f);
		Assert.Null(timer.audioSource.lastOneShotClip);
		timer.SetTimerSpeed(40.0f);
		World.Run(1.0f);
		Assert.Same(timer.tickSound, timer.audioSource.lastOneShotClip);
		Assert.False(World.ErrorLogged());
	}

	// The player's side of a cover point: the messages it sends to its occupant.
	public class CoverUser : MonoBehaviour
	{
		public Cover entered;
		public Cover disabled;

		void OnCoverEnter(Cover cover)
		{
			entered = cover;
		}

		void OnCoverDisabled(Cover cover)
		{
			disabled = cover;
		}
	}

	// A boss's main animation stops at each phase its clip reaches until every target of that phase is
	// killed, then runs on to the next phase; after the last it ends in its looping clip.
	[Fact]
	public void BossAnimationWaitsForEachPhasesTargets()
	{
		MultiPhaseBossController boss = null;
		Health[] targets = new Health[3];
		World.Start(() =>
		{
			boss = World.Add<Animation>("Boss").gameObject.AddComponent<MultiPhaseBossController>();
			for (int i = 0; i < targets.Length; i++)
			{
				targets[i] = World.Add<Health>("Weak Point " + i);
				targets[i].transform.parent = boss.transform;
			}
			boss.mainAnimation = new AnimationClip { name = "BossFight", length = 4.0f };
			boss.endLoopingAnimation = new AnimationClip { name = "BossDefeated", length = 1.0f, wrapMode = WrapMode.Loop };
			boss.phases = new[] { new BossPhase { targets = new[] { targets[0], targets[1] } }, new BossPhase { targets = new[] { targets[2] } } };
		});
		boss.StartSpawn();
		World.Run(1.0f);
		AnimationState fight = boss.animationNode["BossFight"];
		// The clip's events start the phases: the first at 1 s.
		boss.StartPhase(0);
		float held = fight.time;
		targets[0].TakeDamage(100.0f, false);
		World.Run(1.0f);
		Assert.Equal(held, fight.time);

		targets[1].TakeDamage(100.0f, false);
		World.Run(1.0f);
		Assert.True(fight.time > held + 0.9f);
		boss.StartPhase(1);
		held = fight.time;
		World.Run(1.0f);
		Assert.Equal(held, fight.time);
		Assert.False(boss.animationNode.IsPlaying("BossDefeated"));

		targets[2].TakeDamage(100.0f, false);
		World.Run(4.0f - held);
		Assert.True(boss.animationNode.IsPlaying("BossDefeated"));
		Assert.False(World.ErrorLogged());
	}

	// Hits on an enemy's body after the kill count from the next frame on, and the award for the hit
	// count spawns once, above the body, when that count is reached.
	[Fact]
	public void MultiHitCalloutAwardsOnceAtItsHitCount()
	{
		GameObject award = Engine.Prefab("Triple Hit");
		award.tag = "Award";
		Health charlie = null;
		World.Start(() =>
		{
			charlie = World.Add<Health>("Charlie");
			charlie.transform.position = new Vector3(1.0f, 0.0f, 4.0f);
			MultiHitCallout callout = charlie.gameObject.AddComponent<MultiHitCallout>();
			callout.awardMessages = new[] { new MultiHitCallout.MultiHitAwardMessage { awardMessage = award, hitThreshold = 3 } };
		});
		charlie.TakeDamage(100.0f, false);
		charlie.TakeDamage(10.0f, false);
		World.Run(World.Frame);
		charlie.TakeDamage(10.0f, false);
		charlie.TakeDamage(10.0f, false);
		Assert.Empty(GameObject.FindGameObjectsWithTag("Award"));

		charlie.TakeDamage(10.0f, false);
		GameObject spawned = Assert.Single(GameObject.FindGameObjectsWithTag("Award"));
		Assert.Equal(new Vector3(1.0f, 2.0f, 4.0f), spawned.transform.position);
		Assert.True(spawned.transform.rotation == Quaternion.identity);
		charlie.TakeDamage(10.0f, false);
		charlie.TakeDamage(10.0f, false);
		Assert.Single(GameObject.FindGameObjectsWithTag("Award"));
		Assert.False(World.ErrorLogged());
	}

	// A hostage killed before its rescue shows its killed message upright.
	[Fact]
	public void KilledHostageShowsItsMessageUpright()
	{
		GameObject message = Engine.Prefab("Hostage Killed");
		message.tag = "Award";
		HostageFree hostage = null;
		World.Start(() =>
		{
			hostage = World.Add<Animation>("Hostage").gameObject.AddComponent<HostageFree>();
			hostage.gameObject.AddComponent<CharlieAnimation>();
			hostage.killedMessage = message;
		});
		hostage.SendMessage("OnKill", false);
		Assert.True(Assert.Single(GameObject.FindGameObjectsWithTag("Award")).transform.rotation == Quaternion.identity);
		Assert.False(World.ErrorLogged());
	}

	// A camera rig following the player keeps its offset as the player moves; a follower with a clamp
	// follows only as far as its limit.
	[Fact]
	public void FollowersKeepTheirOffsetAndStopAtTheirClamp()
	{
		GameObject player = null;
		FollowXYZ rig = null;
		FollowXYZs clamped = null;
		World.Start(() =>
		{
			World.Add<InitialisationController>("Initialisation").initialisationOrder = new InitialisationParameters[0];
			player = new GameObject("Player");
			player.tag = "Player";
			rig = World.Add<FollowXYZ>("Camera Rig");
			rig.followObjectTag = "Player";
			rig.transform.position = new Vector3(-1.0f, 2.0f, -5.0f);
			clamped = World.Add<FollowXYZs>("Marker");
			clamped.followObjectTag = "Player";
			clamped.useMinMax = true;
			clamped.minVector = new Vector3(-10.0f, -10.0f, -10.0f);
			clamped.maxVector = new Vector3(2.0f, 10.0f, 10.0f);
		});
		player.transform.position = new Vector3(1.0f, 0.0f, 3.0f);
		World.Run(0.1f);
		Assert.Equal(new Vector3(0.0f, 2.0f, -2.0f), rig.transform.position);
		Assert.Equal(new Vector3(1.0f, 0.0f, 3.0f), clamped.transform.position);

		player.transform.position = new Vector3(4.0f, 1.0f, 6.0f);
		World.Run(0.1f);
		Assert.Equal(new Vector3(3.0f, 3.0f, 1.0f), rig.transform.position);
		Assert.Equal(new Vector3(2.0f, 1.0f, 6.0f), clamped.transform.position);
		Assert.False(World.ErrorLogged());
	}

	// A body entering the water splashes upright at the surface; drifting slowly it then ripples. A
	// collider with no body leaves the water without fault.
	[Fact]
	public void WaterSplashesThenRipplesForASlowBody()
	{
		GameObject splash = Engine.Prefab("Splash");
		splash.tag = "Splash";
		GameObject ripple = Engine.Prefab("Ripple");
		ripple.tag = "Ripple";
		WaterSplashOnContact water = null;
		Collider crate = null;
		World.Start(() =>
		{
			World.Add<DeltaRealtime>("Delta");
			water = World.Add<WaterSplashOnContact>("Water");
			water.splashEffect = splash;
			water.rippleEffect = ripple;
			crate = World.Add<BoxCollider>("Crate");
			crate.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			crate.transform.position = new Vector3(0.0f, -0.5f, 0.0f);
		});
		water.SendMessage("OnTriggerStay", crate);
		Assert.True(Assert.Single(GameObject.FindGameObjectsWithTag("Splash")).transform.rotation == Quaternion.identity);
		World.Run(0.5f);
		crate.transform.position += new Vector3(0.05f, 0.0f, 0.0f);
		water.SendMessage("OnTriggerStay", crate);
		Assert.Single(GameObject.FindGameObjectsWithTag("Ripple"));
		water.SendMessage("OnTriggerExit", World.Add<BoxCollider>("Wave"));
		Assert.False(World.ErrorLogged());
	}

	// The day-night cycle sets the shader globals its fields name.
	[Fact]
	public void DayNightCycleSetsTheNamedShaderGlobals()
	{
		World.Start(() =>
		{
			DayNightCycle cycle = World.Add<Animation>("Day Night").gameObject.AddComponent<DayNightCycle>();
			cycle.defaultLightingAnimation = new AnimationClip { name = "Lighting", length = 1.0f };
			cycle.ambientVariableName = "_Ambient";
			cycle.colour3VariableName = "_Glow";
			cycle.colour3 = Color.red;
		});
		World.Run(World.Frame);
		Assert.Equal(Color.white, Shader.GetGlobalColor(Shader.PropertyToID("_Ambient")));
		Assert.Equal(Color.red, Shader.GetGlobalColor(Shader.PropertyToID("_Glow")));
	}

	// A tank's track animations run at its speed, and all of them stop when it is killed.
	[Fact]
	public void TankTracksAllStopWhenKilled()
	{
		AnimationClip clip = new AnimationClip { name = "Tracks", length = 1.0f, wrapMode = WrapMode.Loop };
		Animation[] nodes = new Animation[2];
		TankTracks tank = null;
		World.Start(() =>
		{
			tank = World.Add<Animation>("Tank").gameObject.AddComponent<TankTracks>();
			tank.animation.AddClip(clip, "Tracks");
			tank.tracksAnimation = clip;
			Rigidbody body = World.Add<Rigidbody>("CharlieRigidbody");
			body.isKinematic = true;
			body.velocity = new Vector3(0.0f, 0.0f, 5.0f);
			body.transform.parent = tank.transform;
			for (int i = 0; i < nodes.Length; i++)
			{
				nodes[i] = World.Add<Animation>("Track " + i);
				nodes[i].AddClip(clip, "Tracks");
			}
			tank.animationNodes = nodes;
		});
		World.Run(0.1f);
		Assert.Equal(1.0f, nodes[1]["Tracks"].speed);
		tank.SendMessage("OnKill", false);
		World.Run(0.1f);
		Assert.Equal(0.0f, nodes[0]["Tracks"].speed);
		Assert.Equal(0.0f, nodes[1]["Tracks"].speed);
	}
}
