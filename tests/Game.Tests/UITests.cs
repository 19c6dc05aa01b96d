using UnityEngine;
using UnityStandIn;
using Xunit;

public class UITests
{
	// The UI camera looks at the origin from z = -10 and shows 10 units over the 720-pixel screen height.
	internal static Vector2 At(float x, float y)
	{
		return new Vector2(Screen.width * 0.5f + 72.0f * x, Screen.height * 0.5f + 72.0f * y);
	}

	// The project's Script Execution Order, as the example sets it, and the input and UI camera the UI rests on.
	private static void UI()
	{
		Engine.ExecutionOrder[typeof(InputManager)] = -300;
		Engine.ExecutionOrder[typeof(PauseGameControl)] = -200;
		Engine.ExecutionOrder[typeof(FyberInputBlocker)] = -200;
		Engine.ExecutionOrder[typeof(UpsightInputBlocker)] = -200;
		Engine.ExecutionOrder[typeof(UIElement)] = -100;
		World.Add<InputManager>("Input").inputType = InputManager.InputType.TouchInput;
		World.Add<DeltaRealtime>("Realtime");
		Camera uiCamera = World.Add<Camera>("UI Camera");
		uiCamera.tag = Constants.Tags.UICamera;
		uiCamera.orthographic = true;
		uiCamera.transform.position = new Vector3(0, 0, -10);
	}

	private static T Element<T>(string name) where T : Component
	{
		GameObject element = World.Add<UIElement>(name).gameObject;
		element.AddComponent<BoxCollider>();
		return element.AddComponent<T>();
	}

	internal static UIButton Button(Transform parent, GameObject target, string method)
	{
		UIButton button = Element<UIButton>("Button");
		button.transform.parent = parent;
		button.onTappedEvent.calls = new[] { new Invoker.Call { target = target, methodName = method } };
		return button;
	}

	// An InvokerComponent on a counter that counts its own firings.
	private static InvokerComponent Counted(StatCounter counter)
	{
		InvokerComponent invoker = counter.gameObject.AddComponent<InvokerComponent>();
		invoker.invoker.calls = new[] { new Invoker.Call { target = counter.gameObject, methodName = "Increment" } };
		return invoker;
	}

	private static void Touch(Vector2 position, TouchPhase phase)
	{
		Input.touches = new[] { new Touch { fingerId = 1, position = position, phase = phase, tapCount = 1, deltaTime = World.Frame } };
		Engine.Run(1, World.Frame);
	}

	internal static void Tap(Vector2 position)
	{
		Touch(position, TouchPhase.Began);
		Touch(position, TouchPhase.Ended);
		Input.touches = new Touch[0];
		Engine.Run(1, World.Frame);
	}

	// A tap on a menu's button reaches the menu manager through the button's invoker: the next menu is pushed
	// with its transition, firing its activate and transition-on invokers; its back button takes no input until
	// the transition is over, then pops back to the first menu.
	[Fact]
	public void TappedButtonPushesMenuAndPopReturns()
	{
		UIMenuManager manager = null;
		UIMenu main = null, next = null;
		StatCounter activated = null, transitioned = null;
		World.Start(() =>
		{
			UI();
			activated = World.Add<StatCounter>("Activated");
			transitioned = World.Add<StatCounter>("Transitioned");
			main = World.Add<UIMenu>("Main");
			main.transitions = new UIMenu.UIMenuTransition[0];
			next = World.Add<UIMenu>("Next");
			AnimationClip slideOn = new AnimationClip { name = "SlideOn", length = 0.5f };
			next.gameObject.AddComponent<Animation>().AddClip(slideOn, slideOn.name);
			next.transitions = new[] { new UIMenu.UIMenuTransition(UIMenuManager.TransitionType.Forward, new[] { slideOn }, new AnimationClip[0]) };
			next.transitions[0].OnTransitionOn = Counted(transitioned);
			next.OnActivate = Counted(activated);
			manager = World.Add<UIMenuManager>("Menus");
			manager.menus = new[] { main, next };
			manager.menusPrefabs = new GameObject[0];
			manager.defaultMenu = main;
			manager.hideAllOnStart = true;
			manager.gameObject.AddComponent<ShowMenu>().options = new TransitionToMenuParameters("Next",
				UIMenuManager.TransitionType.Forward, UIMenuManager.StackOptions.Push, UIMenuManager.TransitionOptions.TransitionBoth);
			Button(main.transform, manager.gameObject, "Show");
			Button(next.transform, manager.gameObject, "PopTransitionMenu");
		});

		Tap(At(0, 0));
		Assert.Same(next, manager.GetCurrentMenu());
		Assert.True(manager.Transitioning);
		Assert.Equal(1, activated.Count);
		Assert.Equal(1, transitioned.Count);
		Tap(At(0, 0));
		Assert.Same(next, manager.GetCurrentMenu());
		World.Run(0.5f);
		Assert.False(main.gameObject.activeSelf);

		Tap(At(0, 0));
		Assert.Same(main, manager.GetCurrentMenu());
		Assert.True(main.gameObject.activeSelf);
		Assert.False(next.gameObject.activeSelf);
		Assert.False(World.ErrorLogged());
	}

	// Clearing the stack hides the shown menu's background with it, so only the next menu's background shows.
	[Fact]
	public void ClearedStackHidesTheOldBackground()
	{
		UIMenuManager manager = null;
		UIMenu[] menus = new UIMenu[4];
		World.Start(() =>
		{
			for (int i = 0; i < 4; i++)
			{
				menus[i] = World.Add<UIMenu>("Menu " + i);
				menus[i].transitions = new UIMenu.UIMenuTransition[0];
			}
			menus[0].menuBackground = menus[2];
			menus[1].menuBackground = menus[3];
			manager = World.Add<UIMenuManager>("Menus");
			manager.menus = menus;
			manager.menusPrefabs = new GameObject[0];
			manager.defaultMenu = menus[0];
			manager.hideAllOnStart = true;
		});
		Assert.True(menus[2].gameObject.activeSelf);
		manager.ClearMenuStack();
		manager.ShowMenu("Menu 1", UIMenuManager.StackOptions.Push);
		Assert.False(menus[2].gameObject.activeSelf);
		Assert.True(menus[3].gameObject.activeSelf);
	}

	// While a rewarded video plays, its input blocker, made after the UI, takes the frame's input before the
	// button sees it: a tap does nothing. Once the video is over, the same tap works.
	[Fact]
	public void TapDuringRewardedVideoDoesNothing()
	{
		StatCounter taps = null;
		World.Start(() =>
		{
			UI();
			taps = World.Add<StatCounter>("Taps");
			Button(null, taps.gameObject, "Increment");
			SettingsTests.Ads().gameObject.AddComponent<FyberInputBlocker>();
		});
		FyberManager.ShowRewardedVideoAd("continue", null, null);
		World.Run(0.2f);
		Tap(At(0, 0));
		Assert.Equal(0, taps.Count);
		World.Run(1.0f);
		Tap(At(0, 0));
		Assert.Equal(1, taps.Count);
	}

	// A mode button's invoker passes its mode as an Int to GameModeSelector.SetMode, which selects that mode.
	[Fact]
	public void ModeButtonSelectsItsMode()
	{
		World.Start(() =>
		{
			UI();
			World.Add<GameModeManager>("Modes").modeSettings = new GameModeSettings[0];
			Invoker.Call call = Button(null, World.Add<GameModeSelector>("Selector").gameObject, "SetMode").onTappedEvent.calls[0];
			call.argumentType = Invoker.ArgumentType.Int;
			call.intArgument = (int)GameModes.Survival;
		});
		Tap(At(0, 0));
		Assert.Equal(GameModes.Survival, GameModeManager.GetGameMode());
		Assert.False(World.ErrorLogged());
	}

	// Only a tap fires a button: not while it is disabled, not when held too long, not when dragged off with
	// ignoreInputOnMove set, and not when an element in front blocks the input.
	[Fact]
	public void ButtonFiresOnlyOnAnOpenTap()
	{
		StatCounter taps = null;
		UIButton button = null;
		GameObject cover = null;
		World.Start(() =>
		{
			UI();
			taps = World.Add<StatCounter>("Taps");
			button = Button(null, taps.gameObject, "Increment");
			button.ignoreInputOnMove = true;
			cover = Element<UIBlockInput>("Cover").gameObject;
			cover.transform.position = new Vector3(0, 0, -1);
			cover.SetActive(false);
		});

		button.GetComponent<UIElement>().Disable(true);
		Tap(At(0, 0));
		Assert.Equal(0, taps.Count);
		button.GetComponent<UIElement>().Enable();
		Tap(At(0, 0));
		Assert.Equal(1, taps.Count);

		Touch(At(0, 0), TouchPhase.Began);
		for (int i = 0; i < 15; i++)
		{
			Touch(At(0, 0), TouchPhase.Stationary);
		}
		Touch(At(0, 0), TouchPhase.Ended);
		Touch(At(0, 0), TouchPhase.Began);
		Touch(At(0.3f, 0), TouchPhase.Moved);
		Touch(At(0.3f, 0), TouchPhase.Ended);
		cover.SetActive(true);
		Tap(At(0, 0));
		Assert.Equal(1, taps.Count);
	}

	// A slide fires once the pointer has moved its threshold's distance along its direction: two 4-pixel moves
	// up are not enough for 10 pixels, a third is.
	[Fact]
	public void SlideActivatesAfterItsDistance()
	{
		UISlideActivate slide = null;
		StatCounter fired = null;
		World.Start(() =>
		{
			fired = World.Add<StatCounter>("Fired");
			slide = World.Add<UISlideActivate>("Slide");
			slide.onActivateEvent.calls = new[] { new Invoker.Call { target = fired.gameObject, methodName = "Increment" } };
		});
		UIElementInputData move = new UIElementInputData { deltaPosition = new Vector3(0, 4, 0) };
		slide.OnInputDown(move);
		slide.OnInputMoved(move);
		slide.OnInputMoved(move);
		Assert.Equal(0, fired.Count);
		slide.OnInputMoved(move);
		Assert.Equal(1, fired.Count);
	}

	// A disabled element shows its disabled material; once the changer is destroyed, enabling the element
	// leaves the renderer as it is.
	[Fact]
	public void DestroyedMaterialChangerStopsFollowingItsElement()
	{
		UIElementEnabledMaterialChanger changer = null;
		World.Start(() =>
		{
			changer = World.Add<UIElementEnabledMaterialChanger>("Changer");
			changer.element = World.Add<UIElement>("Button");
			changer.Renderer = World.Add<MeshRenderer>("Look");
			changer.disabledMaterial = new Material();
		});
		changer.element.Disable(true);
		Assert.Same(changer.disabledMaterial, changer.Renderer.sharedMaterial);
		Object.Destroy(changer);
		World.Run(0.1f);
		changer.element.Enable(true);
		Assert.Same(changer.disabledMaterial, changer.Renderer.sharedMaterial);
	}

	// The mouse held on the fake touch axis counts Stationary time from its first Stationary frame, and its
	// quick release is one tap. A finger taking id 0 as the mouse lets go, and that finger down again after
	// it ended, each start at their own place. A duplicate input manager does no harm before it goes.
	[Fact]
	public void MouseFakeTouchTapsOnceAndFingersStartFresh()
	{
		World.Start(() =>
		{
			World.Add<InputManager>("Input");
			World.Add<InputManager>("Duplicate Input");
		});
		Input.SetAxis("Shoot", 1.0f);
		Engine.Run(3, World.Frame);
		Assert.Equal(TouchPhase.Stationary, InputManager.inputData[0].phase);
		Assert.Equal(2 * World.Frame, InputManager.inputData[0].phaseTime, 4);

		Vector2 finger = new Vector2(100, 100);
		Input.touches = new[] { new Touch { fingerId = 0, position = finger, phase = TouchPhase.Began } };
		Engine.Run(1, World.Frame);
		Assert.Equal(1, InputManager.inputData[1].tapCount);
		Assert.Equal((Vector3)finger, InputManager.inputData[0].startPosition);
		Input.touches[0].phase = TouchPhase.Ended;
		Engine.Run(1, World.Frame);
		Input.touches = new[] { new Touch { fingerId = 0, position = finger * 2, phase = TouchPhase.Began } };
		Engine.Run(1, World.Frame);
		Assert.Equal((Vector3)(finger * 2), InputManager.inputData[0].startPosition);
		Assert.False(World.ErrorLogged());
	}

	// Releasing a touch on a toggle moves it to its next state: the old state's object goes to the Disabled layer.
	[Fact]
	public void TappedToggleMovesToItsNextState()
	{
		UIToggle toggle = null;
		World.Start(() =>
		{
			Engine.Layers[8] = "Disabled";
			UI();
			toggle = Element<UIToggle>("Sound");
			toggle.toggleStates = new UIToggle.ToggleState[2];
			for (int i = 0; i < 2; i++)
			{
				GameObject look = new GameObject("Look " + i);
				look.transform.parent = toggle.transform;
				toggle.toggleStates[i] = new UIToggle.ToggleState { toggleStateObject = look };
			}
		});

		Tap(At(0, 0));
		Assert.Equal(1, toggle.CurrentToggleStateIndex);
		Assert.Equal(8, toggle.toggleStates[0].toggleStateObject.layer);
		Assert.Equal(0, toggle.toggleStates[1].toggleStateObject.layer);
	}

	// A drag on a scroll panel moves the panel with the finger along its scroll axis.
	[Fact]
	public void DragScrollFollowsTheFinger()
	{
		UIDragScroll scroll = null;
		World.Start(() =>
		{
			UI();
			scroll = Element<UIDragScroll>("List");
			scroll.dynamicExtents = false;
			scroll.GetComponent<BoxCollider>().size = new Vector3(4, 4, 0.1f);
			scroll.gameObject.AddComponent<Rigidbody>().isKinematic = true;
		});

		Touch(At(0, 0), TouchPhase.Began);
		for (int i = 1; i <= 4; i++)
		{
			Touch(At(0.5f, 0.5f * i), TouchPhase.Moved);
		}
		Touch(At(0.5f, 2.0f), TouchPhase.Stationary);
		Assert.Equal(2.0f, scroll.transform.position.y, 3);
		Assert.Equal(0.0f, scroll.transform.position.x, 3);
	}

	// The scroll limits come from where the content is drawn: text drawn from 5 to 25 units below its pivot
	// hangs 5 units below the visible area (down to -20), so the list scrolls up by 5 and not down.
	[Fact]
	public void DragScrollLimitsFollowTheDrawnContent()
	{
		UIDragScroll scroll = null;
		World.Start(() =>
		{
			scroll = World.Add<UIDragScroll>("List");
			scroll.gameObject.AddComponent<Rigidbody>().isKinematic = true;
			Renderer text = World.Add<MeshRenderer>("Text");
			text.transform.parent = scroll.transform;
			text.bounds = new Bounds(new Vector3(0, -15, 0), new Vector3(2, 20, 0));
		});
		Assert.Equal(5.0f, scroll.upperScrollLimit.y, 3);
		Assert.Equal(0.0f, scroll.lowerScrollLimit.y, 3);
	}

	// The wallet display's digits show the balance after coins are added and after some are spent.
	[Fact]
	public void WalletDisplayShowsTheBalance()
	{
		TextMesh digits = null;
		World.Start(() =>
		{
			World.Add<Wallet>("Wallet");
			WalletDisplay display = World.Add<WalletDisplay>("Wallet Display");
			display.fastDigits = display.gameObject.AddComponent<FastDigits>();
			digits = new GameObject("Digits").AddComponent<TextMesh>();
			digits.transform.parent = display.transform;
		});

		Wallet.AddCoins(25, false);
		World.Run(0.1f);
		Assert.Equal("25", digits.text);
		Wallet.SpendCoins(10);
		World.Run(0.1f);
		Assert.Equal("15", digits.text);
	}

	// The default language's plural picks the form by count, and several values fill the [INSERT] tags in turn.
	[Fact]
	public void PluralAndInsertStringsAreFilled()
	{
		World.Start(() => { });
		Assert.Equal("0 missions", LocalisationManager.GetPluralString(0, "PLURAL_MISSION"));
		Assert.Equal("1 mission", LocalisationManager.GetPluralString(1, "PLURAL_MISSION"));
		Assert.Equal("3 missions", LocalisationManager.GetPluralString(3, "PLURAL_MISSION"));
		Assert.Equal("Mission 2 of 5", LocalisationManager.InsertValueString("Mission [INSERT] of [INSERT]", "2", "5"));
	}

	// A popup fits its long sentence into 2.6 units: it breaks the text at spaces so that no line is wider.
	// Each glyph of the font is 10 wide, so at character size 0.1 it takes 0.1 units.
	[Fact]
	public void PopupWrapsItsTextToItsWidth()
	{
		TextMesh info = null;
		World.Start(() =>
		{
			UIMenu menu = World.Add<UIMenu>("GenericPopup");
			menu.transitions = new UIMenu.UIMenuTransition[0];
			info = World.Add<TextMesh>("Info");
			info.transform.parent = menu.transform;
			info.font = new Font();
			info.characterSize = 0.1f;
			menu.gameObject.AddComponent<GenericPopup>().info = info;
			UIMenuManager popups = World.Add<UIMenuManager>("Popups");
			popups.mainUIMenuManager = false;
			popups.menus = new[] { menu };
			popups.menusPrefabs = new GameObject[0];
			popups.gameObject.AddComponent<UIPopupMananger>();
		});
		string sentence = "Finish a sponsored video to claim your free spin and another one tomorrow.";
		GenericPopup.GetInstance().ShowPopupAndTranslate(sentence);

		string[] lines = info.text.Split('\n');
		Assert.True(lines.Length > 2);
		foreach (string line in lines)
		{
			Assert.True(line.Length * 0.1f <= 2.6f + 0.001f, line);
		}
		Assert.Equal(sentence, info.text.Replace("\n", ""));
	}

	// At character size 1 each glyph is 1 unit wide. Wrapping measures the text to its end, a tag takes no width
	// (a quad its size), and text past the last line ends in three dots.
	[Fact]
	public void TextWrapsAroundTagsAndEndsWithEllipses()
	{
		World.Start(() => { });
		TextMesh text = World.Add<TextMesh>("Text");
		text.font = new Font();
		Assert.Equal("aaaa \nbbbb \ncccc \ndddd \neeee-\neeee", TextBoundsHelper.GetTextInBounds(text, "aaaa bbbb cccc dddd eeeeeeee", 5));
		Assert.Equal("<b>abcd</b>e \n<b>fg</b>", TextBoundsHelper.GetTextInBounds(text, "<b>abcd</b>e <b>fg</b>", 5));
		Assert.Equal(3, TextBoundsHelper.SkipToEndOfTag("</b>", 0));
		Assert.Equal("abcdefgh\n<quad size=30/>ijklmn-\nop", TextBoundsHelper.GetTextInBounds(text, "abcdefgh<quad size=30/>ijklmnop", 10));
		Assert.Equal("abcdefg...", TextBoundsHelper.GetTextInBounds(text, "abcdefghijk", 10, 1));
	}

	// Bounds in an object's own space: a unit box at x 10 with scale 2 spans -0.5 to 0.5 about its centre.
	[Fact]
	public void BoundsInSelfSpaceAreLocal()
	{
		GameObject box = null;
		World.Start(() => box = World.Add<BoxCollider>("Box").gameObject);
		box.transform.position = new Vector3(10, 0, 0);
		box.transform.localScale = new Vector3(2, 2, 2);
		Bounds bounds = box.CalculateBounds(Space.Self);
		Assert.Equal(Vector3.zero, bounds.center);
		Assert.Equal(Vector3.one, bounds.size);
	}

	// The cameras' fitting curves give the main camera's field of view and the UI camera's size for the
	// screen's aspect: the 16:9 values at 1280x720, the 4:3 values once the screen is 1024x768.
	[Fact]
	public void CamerasFitTheScreenAspect()
	{
		Camera main = null, ui = null;
		World.Start(() =>
		{
			main = World.Add<Camera>("Main Camera");
			main.tag = "MainCamera";
			main.gameObject.AddComponent<AspectToFOV>().aspectToFOV = new AnimationCurve(new Keyframe(4.0f / 3.0f, 62.0f), new Keyframe(16.0f / 9.0f, 50.0f));
			ui = World.Add<Camera>("UI Camera");
			ui.tag = Constants.Tags.UICamera;
			ui.orthographic = true;
			ui.gameObject.AddComponent<AspectToFOV>().aspectToSize = new AnimationCurve(new Keyframe(4.0f / 3.0f, 5.5f), new Keyframe(16.0f / 9.0f, 4.0f));
		});
		World.Run(0.1f);
		Assert.Equal(50.0f, main.fieldOfView, 3);
		Assert.Equal(4.0f, ui.orthographicSize, 3);

		Screen.width = 1024;
		Screen.height = 768;
		World.Run(0.1f);
		Assert.Equal(62.0f, main.fieldOfView, 3);
		Assert.Equal(5.5f, ui.orthographicSize, 3);
	}

	// The custom pointer follows the touch to a second place on the UI camera and hides the system cursor;
	// turning it off shows the system cursor and hides the pointer, and the saved choice keeps it off in the
	// next run.
	[Fact]
	public void CustomCursorFollowsTheInputUntilTurnedOff()
	{
		PCCustomCursor cursor = null;
		Renderer pointer = null;
		System.Action build = () =>
		{
			UI();
			cursor = World.Add<PCCustomCursor>("Cursor");
			cursor.uiCamera = GameObject.Find("UI Camera").camera;
			cursor.shootAnimation = new AnimationClip { name = "Shoot" };
			pointer = World.Add<MeshRenderer>("Pointer");
			pointer.transform.parent = cursor.transform;
			cursor.pointer = pointer.transform;
		};
		string saves = World.Start(build);

		Touch(At(1, 2), TouchPhase.Began);
		Assert.Equal(1.0f, cursor.transform.position.x, 3);
		Assert.Equal(2.0f, cursor.transform.position.y, 3);
		Touch(At(-3, 1), TouchPhase.Moved);
		Assert.Equal(-3.0f, cursor.transform.position.x, 3);
		Assert.Equal(1.0f, cursor.transform.position.y, 3);
		Assert.True(pointer.enabled);
		Assert.False(Screen.showCursor);

		cursor.TurnOffCursor(true);
		Assert.True(Screen.showCursor);
		Assert.False(pointer.enabled);
		World.Start(build, saves);
		Assert.True(Screen.showCursor);
		Assert.False(pointer.enabled);
	}

	// A slide that disables its object does so once its off clip has played; shown again, the object stays on.
	[Fact]
	public void SlideOffDisablesItsObjectOnce()
	{
		SlideOnOff slide = null;
		World.Start(() =>
		{
			slide = World.Add<SlideOnOff>("Panel");
			Animation animation = slide.gameObject.AddComponent<Animation>();
			animation.AddClip(slide.slideOn = new AnimationClip { name = "On", length = 0.5f, wrapMode = WrapMode.ClampForever }, "On");
			animation.AddClip(slide.slideOff = new AnimationClip { name = "Off", length = 0.5f }, "Off");
			slide.disableAfterSlideOff = true;
		});
		slide.SlideOff();
		World.Run(1.0f);
		Assert.False(slide.gameObject.activeSelf);
		slide.gameObject.SetActive(true);
		World.Run(0.1f);
		Assert.True(slide.gameObject.activeSelf);
	}

	// A bubble anchored on its background stays put: with no content it still fits its minimum size and puts its
	// tail at the lower left; with content, the content moves onto it and the tail to the moved content's corner.
	[Fact]
	public void BubbleAnchoredOnBackgroundMovesContentAndTail()
	{
		StretchyBubbleBackground bubble = null;
		Renderer tail = null;
		World.Start(() =>
		{
			bubble = World.Add<MeshFilter>("Bubble").gameObject.AddComponent<StretchyBubbleBackground>();
			bubble.anchorType = AnchorType.AnchorOnBackground;
			bubble.speechBubbleTagPosition = SpeechBubbleTagPosition.Left;
			bubble.minDimensions = new Vector3(2, 1, 0);
			tail = bubble.speechBubbleTagRenderer = World.Add<MeshRenderer>("Tail");
		});
		bubble.MakeBubbleFitContent();
		Assert.Equal(-1.0f, tail.transform.position.x, 3);
		Assert.Equal(-0.5f, tail.transform.position.y, 3);

		Renderer text = World.Add<MeshRenderer>("Text");
		text.transform.position = new Vector3(5, 3, 0);
		text.bounds = new Bounds(new Vector3(5, 3, 0), new Vector3(2, 1, 0));
		bubble.content = text.transform;
		bubble.MakeBubbleFitContent();
		Assert.Equal(0.0f, text.transform.position.x, 3);
		Assert.Equal(-1.0f, tail.transform.position.x, 3);
		Assert.Equal(-0.5f, tail.transform.position.y, 3);
	}
}
