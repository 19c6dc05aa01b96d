/*
 * Drives one menu's show and hide animations on a legacy Animation component and forwards
 * navigation requests to the manager that owns the menu. A UIMenuManager calls Activate and then
 * Transition with a type and a direction. Transition plays every configured UIMenuTransition whose
 * type matches and returns the longest clip length, so the manager can time the whole change. An
 * Off transition can schedule Deactivate, which Update carries out once that length has elapsed.
 * The ShowMenu, TransitionToMenu and pop methods let menu scripts navigate without holding a
 * manager reference; until a manager is assigned they do nothing and return 0.
 */
using UnityEngine;
using System;

public class UIMenu : MonoBehaviour
{
    /// <summary>
    /// One animation set for a given transition type, edited in the inspector. A menu may hold
    /// several, and all entries with the same type play together.
    /// </summary>
    [Serializable]
    public class UIMenuTransition
    {
        public enum Direction
        {
            On,
            Off
        };
        
        public UIMenuManager.TransitionType transitionType; 
        public AnimationClip[] onAnimations;
        public AnimationClip[] offAnimations;
        public bool inspectorFoldout = false;
        public InvokerComponent OnTransitionOn;
        public InvokerComponent OnTransitionOff;
        public bool detectInputOnTransition = false;
        public bool detectInputOffTransition = false;
        public bool diableAllAfterOffTransition = true; 
        
        public UIMenuTransition(UIMenuManager.TransitionType transitionType, AnimationClip[] newOnAnimations, AnimationClip[] newOffAnimations)
        {
            this.transitionType = transitionType;
            this.onAnimations = newOnAnimations;
            this.offAnimations = newOffAnimations;
            this.inspectorFoldout = false;
        }

        /// <summary>
        /// Plays the on or off clips for the direction and returns the length in seconds of the
        /// longest clip the target can play. It returns 0 when the target is null, when no clips
        /// are set or when none is valid; for example, valid clips of 0.3 and 0.5 seconds return
        /// 0.5.
        /// </summary>
        public float Trigger(Animation target, Direction direction, bool debugTransition)
        {
            if (target == null)
            {
                Debug.LogError("Target Animation component is null for transition " + transitionType + ". Animation aborted.");
                return 0;
            }
            
            AnimationClip[] animations = onAnimations;
            switch (direction)
            {
                case Direction.On:
                    animations = onAnimations;
                    // The invoker fires before any clip starts, and it fires even when no clip
                    // turns out to be playable.
                    if(OnTransitionOn != null)
                        OnTransitionOn.FireDebug(false);
                    break;
                case Direction.Off:
                    animations = offAnimations;
                    if(OnTransitionOff != null)
                        OnTransitionOff.FireDebug(false);
                    break;
            }
            
            float transitionLength = 0;
            
            if(animations != null)
            {
                for(int index = 0; index < animations.Length; ++index)
                {
                    AnimationClip animation = animations[index];
                    
                    bool validClip = false;
                    
                    if(animation != null)
                    {
                        // A clip counts only when the Animation component has a state under the
                        // clip's name; clips not added to that component are skipped, with a
                        // warning if debugging is on.
                        validClip = target[animation.name] != null;
                    }
                    
                    if(!validClip)
                    {
                        if(debugTransition)
                        {
                           Debug.LogWarning(target.GetType().Name + " " + target.name + " transition " + transitionType + "+" + direction.ToString() + " failed to play animation " + (animation != null ? animation.name : "null") + "."); 
                        }
                        continue;
                    }
                    
                    // Stopping first rewinds a clip that is already playing, so a repeated
                    // transition restarts from its first frame.
                    target.Stop(animation.name);
                    target.Play(animation.name);
                    
                    // Sample applies the pose for the clips' current time right away instead of
                    // waiting for the next animation update.
                    target.Sample();
                    // The result is the longest clip, not the sum, because all clips start
                    // together.
                    transitionLength = Mathf.Max(transitionLength, target[animation.name].length);
                }
            }
            else
            {
                if(debugTransition)
                {
                    Debug.LogWarning(target.GetType().Name + " " + target.name + " transition " + transitionType + "+" + direction.ToString() + " has no animations defined.");
                }
            }
            return transitionLength;
        }
    };

    /// <summary>
    /// Trigger plays clips on this component; when it is left empty, Awake falls back to the
    /// Animation on this GameObject.
    /// </summary>
    public Animation animationComponent;
    /// <summary>
    /// Scanned on each Transition call, and every entry whose type matches is played.
    /// </summary>
    public UIMenuTransition[] transitions;
    public bool debugTransitions;
    
    public InvokerComponent OnActivate;
    public InvokerComponent OnDeactivate;
    
    /// <summary>
    /// Background menu shown behind this one. The manager looks it up by name in its registry, so a
    /// prefab reference works as well as an instance.
    /// </summary>
    public UIMenu menuBackground;
    /// <summary>
    /// When set, switching to this menu leaves whatever background is showing in place.
    /// </summary>
    public bool keepCurrentBackground;
    
    public UIMenuManager currentMenuManager{get; set;}
    
    /// <summary>
    /// Seconds left before a scheduled Deactivate. Together with delayedDeactivate it is set by an
    /// Off transition and counted down in Update.
    /// </summary>
    private float deactivateDelay;
    private bool delayedDeactivate = false;
    
    /// <summary>
    /// Copied from the detect flag of the last matching entry in the most recent Transition call.
    /// The manager reads it through DetectInputOnTransition to decide whether input is blocked
    /// while animating.
    /// </summary>
    private bool detectInputOnTransition = false;
    /// <summary>
    /// When true, an Off transition hides the GameObject once its animations have had time to
    /// finish.
    /// </summary>
    public bool disableAllAfterOffTransition = true;
    
    public bool DetectInputOnTransition{ get { return detectInputOnTransition; } }
    
    private void SetCurrentMenuManager(UIMenuManager manager)
    {
        currentMenuManager = manager;
    }
    
    void Awake()
    {
        if(animationComponent == null)
        {
            // The legacy animation shortcut gives the Animation on this GameObject, or null when
            // there is none.
            animationComponent = animation;
            
            if(debugTransitions)
            {
                if(animationComponent == null)
                {
                    Debug.LogWarning(GetType().Name + " " + name + " has no animationComponent set. Transitions will not work.");
                }
                else
                {
                    Debug.Log(GetType().Name + " " + name + " has no animationComponent set. Defaulting to " + name + "'s Animation Component.");
                }
            }
        }
    }



    /// <summary>
    /// The manager is recorded on every call, but only an inactive object is activated, so
    /// OnActivate fires once per hide and show cycle rather than on each call.
    /// </summary>
    public void Activate(UIMenuManager manager)
    {
        currentMenuManager = manager;
        
        if(!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
            
            if(OnActivate != null)
            {
                OnActivate.FireDebug(false);
            }
        }
    }

    /// <summary>
    /// Returns the longest length among matching entries, or 0 when none match. Clearing
    /// delayedDeactivate first means an On transition cancels a pending hide left by an earlier Off
    /// transition.
    /// </summary>
    public float Transition(UIMenuManager.TransitionType transitionType, UIMenuTransition.Direction direction)
    {
        delayedDeactivate = false;
        float length = 0;
        bool foundTransition = false;
        
        for(int index = 0; index < this.transitions.Length; ++index)
        {
            UIMenuTransition transition = this.transitions[index];
            foundTransition = true;
            
            if(transition.transitionType == transitionType)
            {
                length = Mathf.Max(length, transition.Trigger(animationComponent, direction, debugTransitions));
                
                if(direction == UIMenuTransition.Direction.On)
                {
                    detectInputOnTransition = transitions[index].detectInputOnTransition;
                    // SendMessage reaches every script on this GameObject that has a method of
                    // that name. DontRequireReceiver keeps it silent when no script has one.
                    SendMessage("OnTransitionOn", transitionType, SendMessageOptions.DontRequireReceiver);
                }
                else
                {
                    detectInputOnTransition = transitions[index].detectInputOffTransition;
                    SendMessage("OnTransitionOff", transitionType, SendMessageOptions.DontRequireReceiver);
                }
                
                if(debugTransitions)
                {
                    Debug.Log(GetType().Name + " " + name + " transition " + transitionType + "+" + direction.ToString() + " starting.");
                    Debug.Log(GetType().Name + " " + name + " transition " + transitionType + "+" + direction.ToString() + " length: " + length.ToString() + " seconds.");
                }
            }
        }
        
        if(debugTransitions && !foundTransition)
        {
            Debug.LogWarning(GetType().Name + " " + name + " transition " + transitionType + "+" + direction.ToString() + " undefined.");
        }
        
        // For example, a 0.5 second Off transition hides the menu in the first Update after 0.5
        // seconds have been counted down. With no matching clips the length is 0, and the hide
        // happens on the next Update.
        if(direction == UIMenuTransition.Direction.Off && disableAllAfterOffTransition)
        {
            delayedDeactivate = true;
            deactivateDelay = length;
        }
        
        return length;
    }
    
    void Update()
    {
        if(delayedDeactivate)
        {
            // The delay only runs while this GameObject is active, since Unity doesn't call Update
            // on inactive objects.
            deactivateDelay -= DeltaRealtime.deltaRealtime;
            {
                if(deactivateDelay <= 0)
                {
                    Deactivate();
                }
            }
        }
    }
    
    /// <summary>
    /// Hides the menu immediately and cancels any pending scheduled hide. On an already inactive
    /// menu it does nothing, so OnDeactivate fires once per hide.
    /// </summary>
    public void Deactivate()
    {
        if(!gameObject.activeSelf) return;
        
        delayedDeactivate = false;
        deactivateDelay = 0;
        if(OnDeactivate != null)
        {
            OnDeactivate.FireDebug(false);
        }
        
        gameObject.SetActive(false);
    }
    
    /// <summary>
    /// These forwarding methods let scripts on the menu navigate through the manager that last
    /// activated or registered it. Each does nothing while currentMenuManager is null, returning 0
    /// where a length is expected.
    /// </summary>
    public void ShowMenu(UIMenu menu, UIMenuManager.StackOptions stackOption)
    {
        if(currentMenuManager == null || menu == null) return;
        currentMenuManager.ShowMenu(menu.name, stackOption);
    }

    public void ShowMenu(string menuName, UIMenuManager.StackOptions stackOption)
    {
        if(currentMenuManager == null) return;
        currentMenuManager.ShowMenu(menuName, stackOption);
    }

    public float TransitionToMenu(TransitionToMenuParameters parameters)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionToMenu(parameters);
    }

    public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions transitionOption)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionToMenu(menu, transitionType, stackOption, transitionOption);
    }
    
    public float TransitionToMenu(UIMenu menu, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionToMenu(menu.name, transitionType, stackOption);
    }
    
    public float TransitionToMenu(string menuName, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionToMenu(menuName, transitionType, stackOption);
    }
    
    public float TransitionToMenu(string menuName, UIMenuManager.TransitionType transitionType, UIMenuManager.StackOptions stackOption, UIMenuManager.TransitionOptions transitionOption)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionToMenu(menuName, transitionType, stackOption, transitionOption);
    }
    
    public float TransitionMenuBackground(string backgroundName, UIMenuManager.TransitionType transitionType, UIMenuManager.TransitionOptions transitionOption)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionMenuBackground(backgroundName, transitionType, transitionOption);
    }

    public void PopMenu()
    {
        if(currentMenuManager == null) return;
        currentMenuManager.PopMenu();
    }
    /// <summary>
    /// Pops one menu with the manager's default transition type and returns the animation length.
    /// </summary>
    public float PopTransitionMenu()
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.PopTransitionMenu();
    }
    public float PopTransitionMenu(UIMenuManager.TransitionType transitionType)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.PopTransitionMenu(transitionType);
    }
    /// <summary>
    /// Returns to the menu at the bottom of the manager's stack, animating only the current menu
    /// off and the bottom one on.
    /// </summary>
    public float TransitionToBottomMenu(UIMenuManager.TransitionType transitionType)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.TransitionToBottomMenu(transitionType);
    }
    /// <summary>
    /// popCount entries are removed from the stack in one call, but only the current top and the
    /// resulting top run transitions.
    /// </summary>
    public float PopTransitionMenu(UIMenuManager.TransitionType transitionType, int popCount)
    {
        if(currentMenuManager == null) return 0;
        return currentMenuManager.PopTransitionMenu(transitionType, popCount);
    }   
}
