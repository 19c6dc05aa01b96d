/*
 * Turns pointer callbacks, a key and an input axis into named Invoker events, plus optional
 * one-shot sounds. Start finds an AudioSource, caches the sibling UIElement and the menu manager,
 * and registers OnPostLoad with InitialisationController; OnDestroy removes that registration.
 * OnPostLoad initialises every Invoker. Pointer callbacks do nothing while the component is
 * disabled, and Update skips key and axis input while the menu manager reports a transition.
 */
using UnityEngine;

public class UIButton : MonoBehaviour 
{
    public bool debugEvents;

    [HideInInspector] public Invoker onTappedEvent  = new Invoker( "On Tapped Event", true );
    [HideInInspector] public Invoker onDownEvent = new Invoker( "On Down Event", true );
    [HideInInspector] public Invoker onUpEvent = new Invoker( "On Up Event", true );
    [HideInInspector] public Invoker onCanceledEvent = new Invoker( "On Canceled Event", true );
    [HideInInspector] public Invoker onStationaryEvent = new Invoker( "On Stationary Event", true );
    [HideInInspector] public Invoker onMovedEvent = new Invoker( "On Moved Event", true );
    [HideInInspector] public Invoker onHoverBeginEvent = new Invoker( "On Hover Begin Event", true );
    [HideInInspector] public Invoker onHoverEndEvent = new Invoker( "On Hover End Event", true );
    [HideInInspector] public Invoker onHoverEvent = new Invoker( "On Hover Event", true );

    public bool ignoreInputOnMove = false;
    /// <summary>
    /// Compared with the straight-line distance between the down position and the current position;
    /// a move beyond it tells the UIElement to ignore this input.
    /// </summary>
    public float ignoreInputOnMoveMovementThreshold = 10.0f;

    public bool enableKeyCode = false;
    public KeyCode keyCode = KeyCode.None;

    public bool enableKeyAxes = false;
    public string accessName = string.Empty;

    /// <summary>
    /// Cached in Start and read by Update each frame.
    /// </summary>
    UIMenuManager uiMenuManager = null;
    public AudioSource audioNode = null;
    public AudioClip onDownSound = null;
    public AudioClip onUpSound = null;
    public AudioClip onTappedSound = null;
    public AudioClip onHoverSound = null;

    UIElement uiElement = null;

    /// <summary>
    /// Remembers that the axis was positive, so that the up event fires once when the axis falls to
    /// zero or below.
    /// </summary>
    bool accessWasOn = false;

    /// <summary>
    /// Set only by the pointer down callback; key and axis presses leave it unchanged.
    /// </summary>
    Vector3 firstTouchPosition = Vector3.zero;

    void Start()
    {
        if( audioNode == null )
        {
            // audio is the component shortcut for an AudioSource on this GameObject.
            audioNode = audio; // first check if we're directly attached to this object
        }

        if( audioNode == null )
        {
            audioNode = gameObject.GetComponentInParents<AudioSource>( true ); // then go up heirachy (include objects that are disabled)
        }

        // Needed only by OnInputMoved, when ignoreInputOnMove is set.
        uiElement = GetComponent<UIElement>();

        // Paired with the unregister call in OnDestroy.
        InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
        uiMenuManager = UIMenuManager.GetInstance();
    }

    void OnDestroy()
    {
        InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
    }

    public void OnPostLoad()
    {
        onTappedEvent.InitialiseInvokers();
        onDownEvent.InitialiseInvokers();
        onUpEvent.InitialiseInvokers();
        onCanceledEvent.InitialiseInvokers();
        onStationaryEvent.InitialiseInvokers();
        onMovedEvent.InitialiseInvokers();
        onHoverBeginEvent.InitialiseInvokers();
        onHoverEndEvent.InitialiseInvokers();
        onHoverEvent.InitialiseInvokers();
    }

    
    /// <summary>
    /// Logs first when debugEvents is set, then passes the same flag on to Fire.
    /// </summary>
    void FireEvent( Invoker unityEvent )
    {
        if( debugEvents == true )
        {
            Debug.Log( this.GetType().ToString() + " " + gameObject.name + ": Triggering UnityEvent " + unityEvent.name + "." );
        }

        unityEvent.Fire(debugEvents);
    }

    /// <summary>
    /// Used by key and axis input, which have no input data; Unity calls Update only on enabled
    /// behaviours, so no enabled check is needed here.
    /// </summary>
    void OnInputDownInternal()
	{
        FireEvent( onDownEvent );

        // Play audio node sound (if existant)
        if ( audioNode != null && onDownSound != null )
        {
            audioNode.PlayOneShot( onDownSound );
        }
	}

    void OnInputUpInternal()
	{
        FireEvent( onUpEvent );

        // Play audio node sound (if existant)
        if ( audioNode != null && onUpSound != null )
        {
            audioNode.PlayOneShot( onUpSound );
        }
	}

    //NOTE: This is old version for when buttons were directly attached to the old BLOCK_FRAME UIElements
    public void OnInputDown( UIElementInputData inputData )
    {
        // A disabled button drops pointer callbacks.
        if( enabled == false ) return;

        // Stored so that OnInputMoved can measure how far the pointer has travelled.
        firstTouchPosition = inputData.position;

        FireEvent( onDownEvent );

        // Play audio node sound (if existant)
        if ( audioNode != null && onDownSound != null )
        {
            audioNode.PlayOneShot( onDownSound );
        }
    }

    public void OnInputCanceled( UIElementInputData inputData )
    {
        if (enabled == false) return;

        FireEvent(onCanceledEvent);
    }
    
    public void OnInputUp( UIElementInputData inputData )
    {
        if( enabled == false ) return;

        FireEvent( onUpEvent );

        // Play audio node sound (if existant)
        if ( audioNode != null && onUpSound != null )
        {
            audioNode.PlayOneShot( onUpSound );
        }
    }
    
    public void OnInputHoverBegin( UIElementInputData inputData )
    {
        if( enabled == false ) return;

        FireEvent( onHoverBeginEvent );

        // Play audio node sound (if existant)
        if ( audioNode != null && onHoverSound != null )
        {
            audioNode.PlayOneShot( onHoverSound );
        }
    }

    //NOTE: This is new version for when buttons can be attached to children of a BLOCK_FRAME UIElements
    public void OnInputHoverBegin( UIElement childElement )
    {
        if( enabled == false ) return;

        FireEvent( onHoverBeginEvent );
    }
    
    public void OnInputHoverEnd( )
    {
        if( enabled == false ) return;

        FireEvent( onHoverEndEvent );
    }
    
    public void OnInputMoved( UIElementInputData inputData )
    {
        if( enabled == false ) return;

        // The move event fires before the threshold test, so it still fires on the move that
        // crosses the threshold.
        FireEvent( onMovedEvent );

        if( ignoreInputOnMove == true )
        {
            // Example: down at (100,100) and now at (106,108) gives a distance of 10, which is not
            // above 10, so input continues; (106,109) gives about 10.8, and the input is ignored.
            float touchDistance = Vector3.Distance( firstTouchPosition, inputData.position );
        
            if( touchDistance > ignoreInputOnMoveMovementThreshold )
            {
                uiElement.IgnoreInput( inputData );
            }
        }
    }
    
    public void OnInputStationary( UIElementInputData inputData )
    {
        if( enabled == false ) return;

        FireEvent( onStationaryEvent );
    }
    
    public void OnInputTapped( UIElementInputData inputData )
    {
        if( enabled == false ) return;

        FireEvent( onTappedEvent );

        // Play audio node sound (if existant)
        if ( audioNode != null && onTappedSound != null )
        {
            audioNode.PlayOneShot( onTappedSound );
        }
    }

    public void Update()
    {
        // No key or axis input is read during a menu transition.
        if( uiMenuManager != null && uiMenuManager.DontDetectInputBecauseOfTransition == true )
        {
            return;
        }

        if( enableKeyCode == true )
        {
            // GetKeyDown and GetKeyUp are true only on the frame the key changes, so each event
            // fires once per press.
            if (Input.GetKeyDown(keyCode))
            {
                OnInputDownInternal();
            }

            if (Input.GetKeyUp(keyCode))
            {
                OnInputUpInternal();
            }
        }

        if (enableKeyAxes == true)
        {
            // The down event fires on every frame while the axis stays positive, and accessWasOn
            // makes the up event fire once. Example: an axis positive for three frames and then
            // zero gives three down events and one up.
            if (Input.GetAxis(accessName) > 0.0f)
            {
                accessWasOn = true;
                OnInputDownInternal();
            }

            if (accessWasOn && Input.GetAxis(accessName) <= 0.0f)
            {
                accessWasOn = false;
                OnInputUpInternal();
            }
        }
    }
}
