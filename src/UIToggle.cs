/*
 * Cycles through a set of states. Each state is shown by putting its object tree on its original
 * layer and hidden by moving it to the layer named "Disabled". Awake records every state's
 * original layer and hides them all, then shows the current index, while Start gives each state an
 * AudioSource for its activation sound. Each input up moves to the next state with wrap-around and
 * fires the states' deactivate and activate invokers. QuietlySetToggleState, which OnEnable uses
 * when resetOnEnable is set, switches states without events or sound.
 */
using UnityEngine;
using System;

public class UIToggle : MonoBehaviour
{
    /// <summary>
    /// One selectable state: an object tree with optional invokers and sound; the Quiet methods
    /// only change layers.
    /// </summary>
    [Serializable]
    public class ToggleState
    {
        public string name = "newState";
        public GameObject toggleStateObject;
        public AudioClip toggleStateActiveSound;
        private AudioSource audioNode;
        private int deactivatedLayer;
        private int originalLayer;
        public InvokerComponent onActivatedEvent;
        public InvokerComponent onDeactivatedEvent;
        private bool initialisedLayers = false;

        public void Inisitalise()
        {
            // The layer is read before hiding, which is why Awake calls this for every state
            // first.
            SetLayerVariables();
            toggleStateObject.SetLayerRecursively(deactivatedLayer);
        }

        public void InisitaliseAudio(AudioSource audioNode)
        {
            // An AudioSource already set on the state is kept.
            if (this.audioNode == null)
            {
                this.audioNode = audioNode;
            }
        }

        /// <summary>
        /// Records the original layer only once; it has to run before the object is moved to the
        /// disabled layer, or that layer would be recorded as the original.
        /// </summary>
        private void SetLayerVariables()
        {
            if (initialisedLayers)
                return;

            initialisedLayers = true;
            deactivatedLayer = LayerMask.NameToLayer("Disabled");
            originalLayer = toggleStateObject.layer;
        }

        public void QuietActivate()
        {
            if (!initialisedLayers)
            {
                SetLayerVariables();
            }

            if (toggleStateObject != null)
            {
                toggleStateObject.SetLayerRecursively(originalLayer);

            }
            else
            {
                Debug.LogError("UIToggle.QuietActivate(): toggleStateObject == null gameObject: " + name);
            }
        }

        public void Activate()
        {
            if (!initialisedLayers)
            {
                SetLayerVariables();
            }

            if (onActivatedEvent != null)
                onActivatedEvent.Fire();

            toggleStateObject.SetLayerRecursively(originalLayer);

            // Only activation plays a sound; deactivation is silent.
            if (audioNode != null && toggleStateActiveSound != null)
                audioNode.PlayOneShot(toggleStateActiveSound);
        }

        public void QuietDeactivate()
        {
            if (!initialisedLayers)
            {
                SetLayerVariables();
            }

            if (toggleStateObject != null)
            {
                toggleStateObject.SetLayerRecursively(deactivatedLayer);
            }
            else
            {
                Debug.LogError("UIToggle.QuietDeactivate(): toggleStateObject == null gameObject: " + name);
            }
        }

        public void Deactivate()
        {
            if (!initialisedLayers)
            {
                SetLayerVariables();
            }

            if (onDeactivatedEvent != null)
                onDeactivatedEvent.Fire();

            toggleStateObject.SetLayerRecursively(deactivatedLayer);
        }
    }


	public bool debugEvents = false;
	public AudioSource audioNode;
	public AudioClip onUpSound;
    
	public bool resetOnEnable;
	public int resetState = 0;
	public ToggleState[] toggleStates;
	public int currentToggleStateIndex;

    public int CurrentToggleStateIndex
    {
        get
        {
            return currentToggleStateIndex;
        }
    }

	private void Awake()
	{
		for (int i = 0; i < toggleStates.Length; i++)
		{
			ToggleState toggleState = toggleStates[i];
			toggleState.Inisitalise();
		}

		// Wraps the serialized index into range; for example, 5 with 3 states becomes 2.
		currentToggleStateIndex = currentToggleStateIndex % toggleStates.Length;
		// Shown quietly, so no events or sounds run at load.
		toggleStates[currentToggleStateIndex].QuietActivate();
	}

	private void Start()
	{
		if (audioNode == null)
		{
			// Falls back to this object's AudioSource, then to one found through the parents.
			audioNode = audio;
		}
		
		if (audioNode == null)
		{
			audioNode = gameObject.GetComponentInParents<AudioSource>(true);
		}
		
		for (int i = 0; i < toggleStates.Length; i++)
		{
			ToggleState toggleState = toggleStates[i];
			toggleState.InisitaliseAudio(audioNode);
		}
	}
	
	private void OnEnable()
	{
		if (resetOnEnable)
		{
			// Returns to resetState without events each time the component is enabled.
			QuietlySetToggleState(resetState);
		}
	}

    private void FireEvent(Invoker unityEvent)
    {
        if (debugEvents)
        {
            Debug.Log(GetType().ToString() + " " + gameObject.name + ": Triggering UnityEvent " + unityEvent.name + ".");
        }

        unityEvent.Fire(debugEvents);
    }
	
	public void ChangeToggleState()
	{
		if (toggleStates == null)
		{
			Debug.LogError(GetType().Name + ".ChangeToggleState(): There are no states defined on GameObject "
					+ gameObject.name + ".");
		}

		toggleStates[currentToggleStateIndex].Deactivate();

		currentToggleStateIndex++;
		// Wraps around to the first state: index 2 of 3 states becomes 0.
		currentToggleStateIndex = currentToggleStateIndex % toggleStates.Length;
		
		toggleStates[currentToggleStateIndex].Activate();
	}

	public void OnInputUp(InputData inputData)
	{
		// The state changes before onUpSound plays, so the new state's own sound and onUpSound can
		// both play.
		ChangeToggleState();
		if (audioNode != null && onUpSound != null)
			audioNode.PlayOneShot(onUpSound);
	}
	
	public void QuietlySetToggleState(int stateIndex)
	{
		if (stateIndex < 0 || stateIndex >= toggleStates.Length)
		{
			Debug.LogWarning(gameObject.name
					+ " " + GetType().Name + ".SetToggleState(): state index out of range. stateIndex = "
					+ stateIndex + ".");
			return;
		}
		
		// The outgoing state is hidden only when the stored index is in range and non-null; the
		// new state is shown in either case.
		if (currentToggleStateIndex >= 0 && currentToggleStateIndex < toggleStates.Length
				&& toggleStates[currentToggleStateIndex] != null)
		{
			toggleStates[currentToggleStateIndex].QuietDeactivate();
		}
		else
		{
			Debug.LogError("UIToggle.QuietlySetToggleState() default state is null.");
		}
		
		currentToggleStateIndex = stateIndex;

		toggleStates[currentToggleStateIndex].QuietActivate();
	}
	
	/// <summary>
	/// Like QuietlySetToggleState, but it fires invokers and plays the activation sound, and it
	/// does not check the current index before deactivating it.
	/// </summary>
	private void SetToggleState(int stateIndex)
	{
		if (stateIndex < 0 || stateIndex >= toggleStates.Length)
		{
			Debug.LogWarning(gameObject.name
					+ " " + GetType().Name + ".SetToggleState(): state index out of range. stateIndex = "
					+ stateIndex + ".");
			return;
		}

		toggleStates[currentToggleStateIndex].Deactivate();

		currentToggleStateIndex = stateIndex;

		toggleStates[currentToggleStateIndex].Activate();
	}
}
