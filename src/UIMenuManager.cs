/*
 * Owns a set of menus registered by GameObject name and a stack of them whose last entry is the
 * menu on screen, switching between them with animated or instant transitions. Awake fills the
 * registry from scene menus and from freshly instantiated prefabs. Initialise, called from Start,
 * optionally hides the menus and shows the default one, and OnPostLoad can later replace the whole
 * stack once InitialisationController calls it. Each transition takes down the top menu, changes
 * the stack, brings up the new top, and swaps the shared background menu when the new menu names a
 * different one. The longest animation length is kept in transitioning and counted down in Update,
 * and onUIMenuChanged reports each new and previous menu.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UIMenuManager : MonoBehaviour 
{
    /// <summary>
    /// Sets how TransitionToMenu changes the stack before adding the new menu. Push keeps the old
    /// top beneath the new menu, Pop replaces the old top, and Clear empties the stack first.
    /// </summary>
    public enum StackOptions
	{
		Push,
		Pop,
		Clear,
	}
	
	/// <summary>
	/// Chooses which side animates: the off side is the old menu and the on side is the new one. A
	/// side that doesn't animate is hidden or shown at once, and BothInstant animates neither.
	/// </summary>
	public enum TransitionOptions
	{
		TransitionBoth,
		TransitionOnOnly,
		TransitionOffOnly,
		BothInstant
	}
	
	public enum TransitionType
	{
		Forward,
		Back,
		ForwardAlternative
	}
    /// <summary>
    /// Set during Awake by each manager that has mainUIMenuManager checked, so with several such
    /// managers GetInstance returns the last one to wake.
    /// </summary>
    private static UIMenuManager uiMenuManagerInstance;
	public UIMenu defaultMenu;
    
	public bool hideAllOnStart;	
	public GameObject[] menusPrefabs;
	public UIMenu[] menus;
	public Transform menuTransform;
	
    public bool mainUIMenuManager = true;
	public TransitionType defaultTransitionType;
	
	/// <summary>
	/// Seconds until the last transition's animations end. It is set to that transition's longest
	/// length and reduced in Update, so it can go below 0.
	/// </summary>
	private float transitioning = 0;

	/// <summary>
	/// The last entry is the current menu. A null entry stands for no menu and is pushed when a
	/// transition targets the empty name.
	/// </summary>
	private List<UIMenu> menuStack = new List<UIMenu>(10);
    /// <summary>
    /// Keyed by GameObject name. Values are stored as object and cast back to UIMenu on each read.
    /// </summary>
    private Dictionary<string, object> menusDirectory = new Dictionary<string, object>();
	
	public static event Action<UIMenu, UIMenu> onUIMenuChanged;
    
    /// <summary>
    /// Background instance now on show. Whichever menus name this background share it, and it is
    /// left alone when the next menu names the same one.
    /// </summary>
    private UIMenu menuBackground;
    public bool Transitioning{ get { return transitioning > 0; } }
    public float TransitionTime{ get { return transitioning; } }

    
    public static UIMenuManager GetInstance()
    {
        return uiMenuManagerInstance;
    }

    /// <summary>
    /// Only a name that is already registered is accepted; an unknown name leaves the default
    /// unchanged.
    /// </summary>
    public void SetDefaultMenu(string defaultMenuName)
    {
        if(menusDirectory.ContainsKey(defaultMenuName))
        {
            this.defaultMenu = menusDirectory[defaultMenuName] as UIMenu;
        }
    }

    void Awake()
	{
        if(mainUIMenuManager)
        {
            uiMenuManagerInstance = this;   
        }
        
        for(int index = 0; index < menus.Length; ++index)
		{
			UIMenu menu = menus[index];
            if(menu == null) continue;
            
			
			// The first menu with a given name wins. Later ones are logged and never get this
			// manager assigned here.
			if(!menusDirectory.ContainsKey(menu.name))
			{
				menu.currentMenuManager = this;
				menusDirectory.Add(menu.name, menu);
			}
			else
			{
				Debug.LogError(GetType().Name + ".Start() Two menus are called " + menu.name + ". This menu will be skipped.");
			}
		}

		for(int index = 0; index < menusPrefabs.Length; ++index)
		{
			if(menusPrefabs[index] != null)
			{
				// Instances are renamed to the prefab's name, replacing the name Instantiate gives
				// them, so lookups by a prefab reference's name find the instance.
				GameObject newMenu = Instantiate(menusPrefabs[index], menuTransform.position, menuTransform.rotation) as GameObject;
				newMenu.transform.parent = menuTransform;
				newMenu.name = menusPrefabs[index].name;
				
				UIMenu menu = newMenu.GetComponent(typeof(UIMenu)) as UIMenu;
				
				// A prefab without a UIMenu is still instantiated under menuTransform but is not
				// registered.
				if(menu == null) continue;
				// Unlike scene menus, an instance whose name is a duplicate still gets this
				// manager assigned before it is skipped.
				menu.currentMenuManager = this;
				
				if(!menusDirectory.ContainsKey(menu.name))
				{
					menusDirectory.Add(menu.name, menu);
				}
				else
				{
					Debug.LogError(GetType().Name + ".Start() Two menus are called " + menu.name + ". This menu will be skipped.");
				}
			}
		}
        
        // Unregistered in OnDestroy, so a destroyed manager isn't called back.
        InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
    
    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
    }

    /// <summary>
    /// Shows the menu given to SetPostLoadMenu with Clear, discarding the stack built during
    /// start-up. The request is consumed either way, and a null menu is passed on as the empty
    /// name.
    /// </summary>
    public void OnPostLoad()
    {
        if(postLoadMenuSet)
        {
            TransitionToMenu(postLoadMenu, defaultTransitionType, StackOptions.Clear, TransitionOptions.TransitionBoth);
        }
        postLoadMenu = null;
        postLoadMenuSet = false;
    }
    

    /// <summary>
    /// The flag is kept apart from the menu so that a null menu can still be requested.
    /// </summary>
    private bool postLoadMenuSet = false;
    private UIMenu postLoadMenu = null;
    public void SetPostLoadMenu(UIMenu newPostLoadMenu)
    {
        this.postLoadMenuSet = true;
        this.postLoadMenu = newPostLoadMenu;
    }
    
    private bool initialised = false;
    void Start()
    {
        this.Initialise();
    }

    void OnEnable()
    {
    }
    
	/// <summary>
	/// Guarded so it runs only once, even when called before Start. The default menu is shown with
	/// Pop, which removes nothing from the still-empty stack. With no default menu, the empty name
	/// is used, which TransitionToMenu treats as a request for no menu.
	/// </summary>
	public void Initialise()
	{
        if(initialised){ return; }
        
        initialised = true;
		foreach(UIMenu menu in menusDirectory.Values)
		{
			if(hideAllOnStart && menu != null)
			{
				menu.gameObject.SetActive(false);
			}
		}
		
		if(defaultMenu != null)
		{
			if(!menusDirectory.ContainsKey(defaultMenu.name))
			{
				Debug.LogWarning(GetType().Name + " " + name + " default menu " + defaultMenu.GetType().Name + " " + defaultMenu.name + " is not contained in the menus list. Adding default menu to menus.");
				// A default menu outside the lists is registered here, but it keeps whatever
				// manager it had until it is activated.
				menusDirectory.Add(defaultMenu.name, defaultMenu);
			}
			TransitionToMenu(defaultMenu.name, TransitionType.Forward, StackOptions.Pop, TransitionOptions.TransitionBoth);
		}
		else
		{
			ShowMenu(string.Empty, StackOptions.Pop);
		}
	}

    /// <summary>
    /// Shows a menu with no animation. BothInstant deactivates the old top at once, activates the
    /// new one and sets transitioning to 0.
    /// </summary>
    public void ShowMenu(UIMenu menu, UIMenuManager.StackOptions stackOption)
	{
		ShowMenu(menu.name, stackOption);
	}

	public void ShowMenu(string menuName, UIMenuManager.StackOptions stackOption)
	{
		TransitionToMenu(menuName, defaultTransitionType, stackOption, UIMenuManager.TransitionOptions.BothInstant);
	}
	
    public float TransitionToMenu(TransitionToMenuParameters parameters)
    {
        return TransitionToMenu(parameters.menuName, parameters.transitionType, parameters.stackOption, parameters.transitionOption);
    }

    public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions transitionOption)
    {
        return TransitionToMenu(menu != null ? menu.name : string.Empty, transitionType, stackOption, transitionOption);
    }
    
    public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
    {
        return TransitionToMenu(menu.name, transitionType, stackOption, UIMenuManager.TransitionOptions.TransitionBoth);
    }

	public float TransitionToMenu(string menuName, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
	{
		return TransitionToMenu(menuName, transitionType, stackOption, UIMenuManager.TransitionOptions.TransitionBoth);
	}
	/// <summary>
	/// Compares by name, so a prefab reference and its registered instance count as the same menu;
	/// two nulls are equal.
	/// </summary>
	private bool AreUIMenusTheSame(UIMenu one, UIMenu two)
    {
        if(one == null && two == null)
        {
            return true;
        }
        
        if(one == null || two == null)
        {
            return false;
        }
        
        
        return one.name == two.name;
    }

    /// <summary>
    /// Maps a prefab or instance to the registered instance with the same name, or null when no
    /// menu is registered under that name.
    /// </summary>
    public UIMenu GetUIMenuInstance(UIMenu menuOrPrefab)
    {
        if(menuOrPrefab == null)
        {
            return null;
        }
        
        if(menusDirectory.ContainsKey(menuOrPrefab.name))
        {
            return menusDirectory[menuOrPrefab.name] as UIMenu;
        }

        return null;
    }
    
	/// <summary>
	/// The steps run in order: decide which sides animate, look up the target and whether its
	/// background differs, take down the old top and possibly the background, apply the stack
	/// option, then push, activate and animate on the target and its background. The result is the
	/// longest length started; for example, the old menu off at 0.4 s and the new one on at 0.6 s
	/// give 0.6. An unregistered non-empty name logs a warning only after the old menu has been
	/// taken down and the stack changed.
	/// </summary>
	public float TransitionToMenu(string menuName, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions transitionOption)
	{
		
		bool transitionOff = transitionOption == UIMenuManager.TransitionOptions.TransitionOffOnly || transitionOption == UIMenuManager.TransitionOptions.TransitionBoth;
		bool transitionOn = transitionOption == UIMenuManager.TransitionOptions.TransitionOnOnly || transitionOption == UIMenuManager.TransitionOptions.TransitionBoth;
		
		UIMenu menu = null;
		// Stays true when the target is unknown, so in that case the current background is taken
		// down too.
		bool renderNewMenuBackground = true;
		if(menusDirectory.ContainsKey(menuName))
		{
			menu = menusDirectory[menuName] as UIMenu;
            if(menu.keepCurrentBackground || AreUIMenusTheSame(menu.menuBackground, this.menuBackground))
			{
				renderNewMenuBackground = false;
			}
		}
		
        UIMenu oldMenu = null;
		float transition = 0;
		// With an empty stack nothing is taken down, and the stack option has no effect.
		if(menuStack.Count > 0)
		{
			UIMenu lastMenu = oldMenu = menuStack[menuStack.Count -1];
			
			if(lastMenu != null)
			{
				if(transitionOff)
				{
					// An Off transition leaves the menu visible while it animates; the menu hides
					// itself afterwards if its own settings say so.
					transition = lastMenu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off);
				}
				else
				{
					lastMenu.Deactivate();
				}
				
				if(renderNewMenuBackground && menuBackground != null)
				{
					if(transitionOff)
					{
						transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
					}
					else
					{
						menuBackground.Deactivate();
					}
					// Cleared at once even if its Off animation is still running, so later lookups
					// treat no background as shown.
					menuBackground = null;
				}
		}
			
			// Push has no case, so the old top stays on the stack under the new menu.
			switch(stackOption)
			{
				case(StackOptions.Pop):
				{
					menuStack.RemoveAt(menuStack.Count -1);
			
					break;
				}
				case (StackOptions.Clear):
				{
					menuStack.Clear();
					break;
				}
			}
		}
		
		if(menu != null)
		{
			menuStack.Add(menu);
			// Activate runs before Transition so that the clips play on an active object.
			menu.Activate(this);
			
			if(transitionOn)
			{
				transition = Mathf.Max(transition, menu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
			}

			// The reference on the menu may be a prefab, so the instance is fetched from the
			// registry by name. An unregistered background isn't shown.
			if(renderNewMenuBackground && menu.menuBackground != null && menusDirectory.ContainsKey(menu.menuBackground.name))
			{
				menuBackground = menusDirectory[menu.menuBackground.name] as UIMenu;
				menuBackground.Activate(this);
				
				if(transitionOn)
				{
					transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
				}
			}
		}
		else if(menuName == string.Empty)
        {
            // A null entry records that no menu is on show; popping it later brings back the menu
            // beneath it.
            menuStack.Add(null);
        }
        else
		{
			Debug.LogWarning(GetType().Name + ".TransitionToMenu(): " + typeof(UIMenu).Name + " " + menuName + " is not contained in " + GetType().Name + " " + this.gameObject.name + ".");
		}
		
		// Replaces, rather than adds to, any time left from an earlier transition.
		this.transitioning = transition;
        
        if(onUIMenuChanged != null)
        {
            // Receives the new menu first and the previous top second; either can be null.
            onUIMenuChanged(menu, oldMenu);
        }
		
		return transition;
	}

	/// <summary>
	/// Swaps only the background and leaves the stack alone. The new background is compared with
	/// the current one as an instance, so naming the one on show does nothing and returns 0. An
	/// unknown name takes the current background down and shows none.
	/// </summary>
	public float TransitionMenuBackground(string backgroundName, UIMenuManager.TransitionType transitionType, TransitionOptions transitionOption)
	{
		float transition = 0;

		bool transitionOff = transitionOption == UIMenuManager.TransitionOptions.TransitionOffOnly || transitionOption == UIMenuManager.TransitionOptions.TransitionBoth;
		bool transitionOn = transitionOption == UIMenuManager.TransitionOptions.TransitionOnOnly || transitionOption == UIMenuManager.TransitionOptions.TransitionBoth;

		UIMenu background = null;
		bool renderNewMenuBackground = true;
		if(menusDirectory.ContainsKey(backgroundName))
		{
			background = menusDirectory[backgroundName] as UIMenu;
			if(background == menuBackground)
			{
				renderNewMenuBackground = false;
			}
		}
		
		if(renderNewMenuBackground && menuBackground != null)
		{
			if(transitionOff)
			{
				transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
			}
			else
			{
				menuBackground.Deactivate();
			}
			menuBackground = null;
		}
		if(renderNewMenuBackground && background != null)
		{
			menuBackground = background;
			menuBackground.Activate(this);
			
			if(transitionOn)
			{
				transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
			}
		}
		
		return transition;
	}

	/// <summary>
	/// Pops one entry with no animation: the old top is hidden at once and the new top is shown.
	/// The background is switched immediately unless the new top keeps the current one. If the
	/// stack ends empty or its top is null, the background is hidden too.
	/// </summary>
	public void PopMenu()
	{
		if(menuStack.Count <= 0)
		{
			Debug.LogWarning(GetType().Name + ".PopMenu(): Trying to Pop to a menu when the menu stack is empty.");
			return;
		}
		UIMenu oldMenu = null;
		UIMenu menu = oldMenu = menuStack[menuStack.Count -1];
		if(menu != null)
		{
			menu.Deactivate();
		}
		menuStack.RemoveAt(menuStack.Count -1);
		
		UIMenu newMenu = null;
		menu = newMenu = menuStack.Count > 0 ? menuStack[menuStack.Count -1] : null;
		if(menuStack.Count > 0 && menu != null)
		{
			menu.Activate(this);
			UIMenu newMenuBackground = GetUIMenuInstance(menu.menuBackground); 
			if(!AreUIMenusTheSame(menuBackground, newMenuBackground) && !menu.keepCurrentBackground)
			{
				if(menuBackground != null)
				{
					menuBackground.Deactivate();
					menuBackground = null;
				}
				
				if(newMenuBackground != null)
				{
					menuBackground = newMenuBackground;
					menuBackground.Activate(this);
				}
			}
		}
		else if(menuBackground != null)
		{
			menuBackground.Deactivate();
			menuBackground = null;
		}
		// The pop is instant, so any remaining transition time is dropped.
		transitioning = 0;
        
        if(onUIMenuChanged != null)
        {
            onUIMenuChanged(newMenu, oldMenu);
        }
	}

	public float PopTransitionMenu()
	{
		return PopTransitionMenu(defaultTransitionType, 1);
	}
	public float PopTransitionMenu(TransitionType transitionType)
	{
		return PopTransitionMenu(transitionType, 1);
	}
    /// <summary>
    /// Rebuilds the stack as bottom then top and pops once, so only those two menus animate and the
    /// menus between are dropped without a transition. For example, [A, B, C] becomes [A, C] and
    /// then A is transitioned on. With one entry or none it returns 0 and changes nothing.
    /// </summary>
    public float TransitionToBottomMenu(TransitionType transitionType)
    {
        if(menuStack.Count <= 1)
        {
            return 0;
        }
        
        UIMenu oldMenu = menuStack[menuStack.Count - 1];
        UIMenu menu = menuStack[0];
        menuStack.Clear();
        menuStack.Add(menu);
        menuStack.Add(oldMenu);
        return PopTransitionMenu(transitionType, 1);
    }
	/// <summary>
	/// Animates the top menu off, removes popCount entries (fewer if the stack runs out) and
	/// animates the new top on. For example, with [A, B, C, D] and popCount 2, D plays its Off
	/// transition, C is removed without one, and B plays On. The longest length is returned.
	/// </summary>
	public float PopTransitionMenu(TransitionType transitionType, int popCount)
	{
		if(menuStack.Count <= 0)
		{
			Debug.LogWarning(GetType().Name + ".PopMenu(): Trying to Pop to a menu when the menu stack is empty.");
			return 0;
		}
		
		float transition = 0;
		
		UIMenu oldMenu = null;
		UIMenu menu = oldMenu = menuStack[menuStack.Count -1];
		if(menu != null)
		{
			transition = menu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off);
		}
		
		while(menuStack.Count > 0 && popCount > 0)
		{
			popCount--;
			
			menuStack.RemoveAt(menuStack.Count -1);
		}
		
		UIMenu newMenu = null;
		menu = null;
		if(menuStack.Count > 0)
		{
			menu = newMenu = menuStack[menuStack.Count -1];
		}
		
		if(menu != null)
		{
            menu.Activate(this);
            transition = Mathf.Max(transition, menu.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
			
            UIMenu newMenuBackground = GetUIMenuInstance(menu.menuBackground); 
            // Both sides are registered instances here, so a reference comparison is used.
            if(menuBackground != newMenuBackground && !menu.keepCurrentBackground)
            {
                if(menuBackground != null)
                {
                    // Unlike in PopMenu, the old background is animated off rather than hidden at
                    // once.
                    transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
                    menuBackground = null;
                }
				
                if(newMenuBackground != null)
                {
                    menuBackground = newMenuBackground;
                    menuBackground.Activate(this);
                    transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.On));
                }
            }
		}
		else if(menuBackground != null)
		{
			transition = Mathf.Max(transition, menuBackground.Transition(transitionType, UIMenu.UIMenuTransition.Direction.Off));
			menuBackground = null;
		}
		
		this.transitioning = transition;
        if(onUIMenuChanged != null)
        {
            onUIMenuChanged(newMenu, oldMenu);
        }
		return transition;
	}

	public void ClearMenuStack()
	{
		ClearMenuStack(false);
	}

	/// <summary>
	/// With keepCurrentMenu, the stack is cut down to its top entry and nothing is hidden.
	/// Otherwise the top menu and the background are hidden immediately and the stack is emptied.
	/// </summary>
	public void ClearMenuStack(bool keepCurrentMenu)
	{
		if(menuStack.Count > 0)
		{
			if(keepCurrentMenu)
			{
				UIMenu menu = menuStack[menuStack.Count-1];
				
				menuStack.Clear();
				
				menuStack.Add(menu);
			}
			else
			{
				UIMenu menu = menuStack[menuStack.Count-1];
			
				if(menu != null)
				{
					menu.Deactivate();
				}
				
				// Its background goes with it, as when the last menu is popped.
				if(menuBackground != null)
				{
					menuBackground.Deactivate();
					menuBackground = null;
				}
				
				menuStack.Clear();
			}
		}
	}

	/// <summary>
	/// True only while a transition is running and the current menu is null or its last transition
	/// entry did not enable input detection. For example, with 0.3 seconds left and a current menu
	/// whose On entry has detectInputOnTransition set, it returns false.
	/// </summary>
	public bool DontDetectInputBecauseOfTransition
	{
		get
		{ 
            return (GetCurrentMenu() == null || !GetCurrentMenu().DetectInputOnTransition) && Transitioning;
		}
	}

	/// <summary>
	/// Maps a prefab to its instance first. An unregistered menu gives null, which matches when the
	/// stack is empty or its top is the null placeholder.
	/// </summary>
	public bool IsCurrentMenu(UIMenu menu)
	{
        UIMenu currentMenu = GetCurrentMenu();
        UIMenu newMenu = GetUIMenuInstance(menu);
        return newMenu == currentMenu;
	}

	public UIMenu GetCurrentMenu()
	{
        if(menuStack.Count > 0)
		{
		    return menuStack[menuStack.Count-1];
		}
		
		return null;
	}

	/// <summary>
	/// Counted down with DeltaRealtime.deltaRealtime, and only while it is positive.
	/// </summary>
	void Update()
	{
		if(transitioning > 0)
		{
 			transitioning -= DeltaRealtime.deltaRealtime;
         }
	}

	public UIMenu GetMenu(string name)
	{
		if(menusDirectory.ContainsKey(name))
		{
			return menusDirectory[name] as UIMenu;
		}
		
		return null;
	}


}
