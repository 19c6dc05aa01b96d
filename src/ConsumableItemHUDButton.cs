/*
 * Drives the HUD button for one consumable store item. Update looks the item up by id each frame
 * until the store returns it, then subscribes to its quantity changes. UpdateButton turns
 * quantity, a disable counter and a once-per-level flag into one of five states, each tied to an
 * animation clip, and shows either the counter or the timer text. The clip for a new state plays
 * on the next Update. Pressed in NotInUse consumes one unit and UseItem switches to InUse until
 * OnItemUseOver; meanwhile SetTimer shows the countdown and plays ticks that speed up as time runs
 * out.
 */
using UnityEngine;
using System;

public class ConsumableItemHUDButton : MonoBehaviour
{
    /// <summary>
    /// Disabled and NotSet have no clip of their own; Awake maps both to the zero-quantity
    /// animation.
    /// </summary>
    private enum ConsumableState { NoQuantity, InUse, NotInUse, Disabled, NotSet}

    /// <summary>
    /// Tick interval, in seconds, used between the widest threshold (20) and the next one (4).
    /// </summary>
    private const float timeInterval = 1.000f;
	
    public string storeItemId;
    public bool cacheMeWithTag = true;

	public TextMesh counterDisplay;
	public TextMesh timerDisplay;

	public Animation animationNode;

	public AnimationClip inUseAnimation;
	public AnimationClip notInUseAnimation;
	public AnimationClip zeroQuantityAnimation;

	ConsumableState state;
	/// <summary>
	/// Indexed by (int)state, so it needs one entry for every ConsumableState member, in enum
	/// order.
	/// </summary>
	string[] stateAnimationNames;

	public AudioSource audioSource;
	public AudioClip usePowerUp;
	public AudioClip powerupOver;
	public AudioClip timerTick;

	StoreItem storeItem;

    bool stateChanged;

    bool usedThisLevel = false;

    /// <summary>
    /// On WinMetro and Steam a HUD press blocks further use for the rest of the level, and the
    /// counter is always hidden.
    /// </summary>
    bool usePowerupOncePlatform = false;

    /// <summary>
    /// Nesting counter from Disable/Enable; any value above zero blocks consuming and forces the
    /// Disabled state, so each Disable needs a matching Enable.
    /// </summary>
    int disableCount = 0;

    /// <summary>
    /// Countdown thresholds in seconds; below each one the ticks get closer together (1.0, 0.5, 0.2
    /// and 0.1 s).
    /// </summary>
    int countSoundTickThreshold = 20;
    int countSoundTickDoubleTimeThreshold = 4;
    int countSoundTickTrippleTimeThreshold = 2;
    int countSoundTickQuadTimeThreshold = 1 ;
    /// <summary>
    /// Countdown time at which the last tick played; PlaySoundUnderThreshold compares it against
    /// the current time.
    /// </summary>
    float soundLastPlayed;

	void Awake()
	{
		// Size 5 matches the number of ConsumableState values.
		stateAnimationNames = new string[5];
		stateAnimationNames[(int)ConsumableState.NoQuantity] = zeroQuantityAnimation.name;
		stateAnimationNames[(int)ConsumableState.InUse] = inUseAnimation.name;
		stateAnimationNames[(int)ConsumableState.NotInUse] = notInUseAnimation.name;

		stateAnimationNames[(int)ConsumableState.Disabled] = zeroQuantityAnimation.name;
		stateAnimationNames[(int)ConsumableState.NotSet] = zeroQuantityAnimation.name;

        stateChanged = true;

        if (cacheMeWithTag)
        {
            // Registers this object under its tag so that lookups such as ConsumableItemTrigger's
            // can find it by tag name.
            CachedUniqueTagObjectMap.SetCachedObject(gameObject.tag, gameObject);
        }

		if (audioSource == null)
		{
			audioSource = UIMenuManager.GetInstance().audio;
		}

        // OnPostLoad runs after each load and clears usedThisLevel, so the once-per-level limit
        // starts over.
        InitialisationController.RegisterLatePostLoadMessageObject(OnPostLoad);

        usePowerupOncePlatform = Platforms.platform == Platform.WinMetro || Platforms.platform == Platform.Steam;
    }

    public void OnPostLoad()
    {
        usedThisLevel = false;
    }

	public void ResetButton()
	{	
		// NotSet is not InUse, so UpdateButton works out a fresh state from quantity and the
		// disable count.
		state = ConsumableState.NotSet;

		stateChanged = true;
		UpdateButton();
	}

    private void UpdateStateAnimations()
	{
		// The clip restarts only if it isn't already playing, so flagging the same state again
		// leaves it alone. NoQuantity, Disabled and NotSet share a clip, so moving between them
		// doesn't restart it.
		if(animationNode[stateAnimationNames[(int)state]].enabled == false)
		{
			//stop all the other animations
			for(int i=0; i<stateAnimationNames.Length; ++i)
				animationNode.Stop(stateAnimationNames[i]);
			
			animationNode.Play(stateAnimationNames[(int)state]);
		}
	}

	void Update()
	{
        if(stateChanged)
        {
            stateChanged = false;
            UpdateStateAnimations();         
        }

        if (storeItem == null)
        {
            // Once the item is found, the handler is subscribed a single time, because this block
            // only runs while storeItem is null.
            storeItem = Store.GetStoreItem(storeItemId);

            if (storeItem != null)
            {
                storeItem.onQuantityChanged += OnQuantityChanged;
            }

            UpdateButton();
        }
    }

    void OnEnable()
    {
        // Nothing is done until Update has found the item; after that, re-enabling reapplies the
        // display and replays the state clip.
        if(storeItem != null)
        {
            stateChanged = true;
            UpdateButton();
        }
    }

	void UpdateButton()
	{
        if(storeItem == null)
        {
            return;
        }

        int quantity = storeItem.GetQuantity();
        // Capped at 99, so a quantity of 150 shows as "99".
        counterDisplay.text = Mathf.Min(99, quantity).ToString();

        // While in use the state is kept as it is and the timer replaces the counter; only
        // OnItemUseOver leaves InUse.
        if (state == ConsumableState.InUse)
        {
            stateChanged = true;
            counterDisplay.renderer.enabled = false;
				timerDisplay.renderer.enabled = true;
        }
        else
        {
            if (disableCount > 0)
            {
                state = ConsumableState.Disabled;
                stateChanged = true;
                timerDisplay.renderer.enabled = false;
                if (quantity > 0)
                {
                    counterDisplay.renderer.enabled = true;
                }
                else
                {
                    counterDisplay.renderer.enabled = false;
                }
            }
            else
            {
                // usedThisLevel can only become true on once-per-level platforms, so elsewhere
                // only quantity decides between NotInUse and NoQuantity.
                if (quantity > 0 && usedThisLevel == false)
                {
                    state = ConsumableState.NotInUse;
                    stateChanged = true;
                    timerDisplay.renderer.enabled = false;
                    counterDisplay.renderer.enabled = true;
                }
                else
                {
                    state = ConsumableState.NoQuantity;
                    stateChanged = true;
                    timerDisplay.renderer.enabled = false;
                    counterDisplay.renderer.enabled = false;
                }
            }
        }

        if (usePowerupOncePlatform)
        {
            counterDisplay.renderer.enabled = false;
        }
	}

	public void Consume()
	{
		Consume(false);
	}
		
	public void Consume(bool hudButtonTriggered)
	{
        // Three checks in a row: the button must not be disabled, the quantity must be above zero,
        // and the store's UseItem must succeed.
        if (CanUseAirStrike())
        {
            if (storeItem.GetQuantity() > 0)
            {
                if (storeItem.UseItem())
                {
                    UseItem();

                    if (hudButtonTriggered)
                    {
                        // Set only for presses from the HUD. It becomes true on WinMetro and Steam
                        // and stays false elsewhere.
                        usedThisLevel = usePowerupOncePlatform;
                    }

                    int quantity = storeItem.GetQuantity();

                    counterDisplay.text = Mathf.Min(99, quantity).ToString();
                }
            }
        }
	}

	public void UseItem()
	{
		state = ConsumableState.InUse;

		stateChanged = true;

        //allow it to be played
        soundLastPlayed = Single.MaxValue;

		audioSource.PlayOneShot(usePowerUp);

		UpdateButton();

		// Tells other components on this GameObject that the item has been used.
		SendMessage("OnUseItem");
	}

	public void OnItemUseOver()
	{
        if (disableCount > 0)
        {
            state = ConsumableState.Disabled;
            stateChanged = true;
        }
        else
        {
            // stateChanged is not set here because UpdateButton replaces NotSet with a real state
            // and sets the flag itself.
            state = ConsumableState.NotSet;
        }

        UpdateButton();

		if(audioSource != null && powerupOver != null)
			audioSource.PlayOneShot(powerupOver);
	}

    public void Disable()
    {
        disableCount++;

        // During InUse the new disable count takes effect when OnItemUseOver recomputes the state.
        if (state != ConsumableState.InUse)
        {
            UpdateButton();
        }
    }

    public void Enable()
    {
        disableCount--;

        if (state != ConsumableState.InUse)
        {
            UpdateButton();
        }
    }

    public bool CanUseAirStrike()
    {
        // Only the disable counter is checked; quantity is checked separately in Consume.
        return (disableCount == 0);
    }

	public void SetTimer(float time)
	{ 
		if(audioSource != null && timerTick != null)
		{
            // Tightest threshold first, so the smallest interval wins. For example, time 3.5 is
            // not below 1 or 2 but is below 4, so ticks are 0.5 s apart.
            if (time < countSoundTickQuadTimeThreshold)
            {
                PlaySoundUnderThreshold(time, countSoundTickQuadTimeThreshold, 0.1f);
            }
            else if(time < countSoundTickTrippleTimeThreshold)
            {
                PlaySoundUnderThreshold(time, countSoundTickTrippleTimeThreshold, 0.2f);
            }
            else if(time < countSoundTickDoubleTimeThreshold)
            {
                PlaySoundUnderThreshold(time, countSoundTickDoubleTimeThreshold, 0.5f);
            }
            else if(time < countSoundTickThreshold)
            {
                PlaySoundUnderThreshold(time, countSoundTickThreshold, timeInterval);
            }
		}

		// Rounded up, so 0.2 s left shows "1". The text is only reassigned when the whole-second
		// value changes.
		int seconds = Mathf.CeilToInt(time);
		
		if(timerDisplay.text == seconds.ToString())
			return;
		
		timerDisplay.text = seconds.ToString();
	}

    /// <summary>
    /// The first call below a threshold ticks at once and snaps soundLastPlayed to that threshold.
    /// After that it ticks whenever time has fallen one interval below the last tick. Example with
    /// threshold 20 and interval 1: time 19.9 ticks and sets the value to 20; time 19.0 meets 20 -
    /// 1 &gt;= 19, ticks, and sets the value to 19. At most one interval is subtracted per call.
    /// </summary>
    private void PlaySoundUnderThreshold(float time, float threshold, float interval)
    {
        if (soundLastPlayed > threshold)
        {
            audioSource.PlayOneShot(timerTick);
            soundLastPlayed = threshold;
        }

        if ((soundLastPlayed - interval) >= time)
        {
            audioSource.PlayOneShot(timerTick);
            soundLastPlayed -= interval;
        }
    }

	public void Pressed()
	{
		// Only NotInUse leads to consumption; NoQuantity presses do nothing.
		if(state == ConsumableState.InUse || state == ConsumableState.Disabled || state == ConsumableState.NotSet)
			return;
		
		if(state == ConsumableState.NoQuantity)
		{
		}
		else if(state == ConsumableState.NotInUse)
		{
			Consume(true);
		}
	}

    /// <summary>
    /// The passed quantity is ignored; UpdateButton reads it again from the store.
    /// </summary>
    void OnQuantityChanged(int quantity)
    {
        UpdateButton();
    }
}
