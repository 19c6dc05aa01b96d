/*
 * Keeps one day-night lighting object alive across scene loads. A new instance takes the time
 * settings of the previous one and destroys it. The clips in its Animation are held at speed 0,
 * and LateUpdate sets their normalized time from a start point plus accumulated progression. It
 * then copies the fog, ambient and colour fields into RenderSettings and global shader values. The
 * cycle only advances when the loaded level index is 3 or higher; otherwise progression stays at
 * 0.
 */
using UnityEngine;
using System.Collections.Generic;

public class DayNightCycle : MonoBehaviour 
{
    public AnimationClip defaultLightingAnimation;




    [HideInInspector]
    public int startSelected;

    [HideInInspector]
    public float normalisedStartTime;

    [HideInInspector]
    [SerializeField]
    float internalCycleLength;

	bool dayNightActivated = true;

    [HideInInspector]
    [SerializeField]
    float dayNightLengthScale = 1.0f;

    public Color fogColor = Color.white;

    public float fogDistanceStart;

    public float fogDistanceEnd = 300.0f;

    public string ambientVariableName = "_AmbientColour";

    public Color ambientLightColor = Color.white;

    public string colour1VariableName = "_GradeColour";
    public Color colour1 = Color.white;

    public string colour2VariableName = "_StarsFade";
    public Color colour2 = Color.white;

    public string colour3VariableName = "_IlluminCol";
    public Color colour3 = Color.white;

    /// <summary>
    /// The setter stores the length and its inverse as the per-second progression rate, so a length
    /// of 600 advances progression by 1/600 each second, one full cycle in 600 s.
    /// </summary>
    public float clycleLength
    {
        get
        {
            return internalCycleLength;
        }

        set
        {
            if(dayNightLengthScale > 0.0f)
            {
                //remove previous scale factor to make new inverse
                dayNightLengthScale = 1.0f;
            }

            internalCycleLength = value;
            dayNightLengthScale = 1.0f / internalCycleLength;
        }
    }

    List<AnimationState> animationStates = new List<AnimationState>(5);

    /// <summary>
    /// Static shader property ids filled in Awake from this instance's name fields and shared by
    /// all instances.
    /// </summary>
    static int ambientVariableNameId = 0;
    static int colour1VariableNameId;
    static int colour2VariableNameId;
    static int colour3VariableNameId;

    float progression;

	static DayNightCycle dayNightCycleInstance;

	public static DayNightCycle GetInstance() { return dayNightCycleInstance; }
	public static bool InstanceExists() { return dayNightCycleInstance != null; }

    void Awake()
    {
        ambientVariableNameId = Shader.PropertyToID(ambientVariableName);
        colour1VariableNameId = Shader.PropertyToID(colour1VariableName);
        colour2VariableNameId = Shader.PropertyToID(colour2VariableName);
        colour3VariableNameId = Shader.PropertyToID(colour3VariableName);
        cloudTimeNameId = Shader.PropertyToID("_CloudTime");
        realTimeNameId = Shader.PropertyToID("_RealTime");

        InitLevel();
    }

    void InitLevel()
    {
		// Runs first so that the old instance's time is inherited only when the cycle is active in
		// the new level.
		SetDayNightCycleActive ();

        progression = 0.0f;

        //if there's an instance of this already, take it's time and destroy it
        if (dayNightCycleInstance != null)
        {
            if(dayNightActivated)
            {
                progression = dayNightCycleInstance.progression;          
                normalisedStartTime = dayNightCycleInstance.normalisedStartTime;
                startSelected = dayNightCycleInstance.startSelected;
                clycleLength = dayNightCycleInstance.clycleLength;
            }

            // The old instance's whole GameObject is destroyed, and this one becomes the instance
            // that persists.
            Destroy(dayNightCycleInstance.gameObject);
        }

        dayNightCycleInstance = this;

        DontDestroyOnLoad(gameObject);

        // Caches every state of the attached Animation so that SetStateTime can drive them all
        // together.
        foreach (AnimationState state in animation)
        {
            animationStates.Add(state);
        }
    }

	void SetDayNightCycleActive()
	{
		// Level indexes 0 to 2 keep the cycle off and disable the sun flare.
		dayNightActivated = Application.loadedLevel >=3;

        if(sunFlare != null)
        {
            sunFlare.enabled = dayNightActivated;
        }
	}

    void OnLevelWasLoaded(int level)
    {
        // After each load the default lighting clip is played again; its time keeps being set by
        // SetStateTime.
        animation.Play(defaultLightingAnimation.name);

        SetDayNightCycleActive();
    }

    void Start()
    {
        for (int i = 0; i < animationStates.Count; ++i )
        {
            AnimationState state = animationStates[i];
            // Speed 0 stops the clips advancing by themselves, so only SetStateTime moves them.
            state.normalizedTime = normalisedStartTime;
            state.speed = 0.0f;
        }

        animation.Play(defaultLightingAnimation.name);

        SetStateTime();
        // Sample applies the start time at once instead of waiting for the next animation update.
        animation.Sample();
    }

	void SetStateTime()
	{
		if(dayNightActivated)
		{
			// % binds tighter than +=, so only the per-frame step is wrapped and progression
			// itself keeps growing; the wrap happens below.
			progression += Time.smoothDeltaTime * dayNightLengthScale % 1.0f;
		}
		else
		{
			progression = 0.0f;
		}

        // Example: start 0.25 plus progression 0.9 gives 1.15, which wraps to 0.15.
        float normalisedTime = (normalisedStartTime + progression) % 1.0f;
		
		for(int i=0; i<animationStates.Count; ++i)
		{
			animationStates[i].normalizedTime = normalisedTime;
		}
	}

    void SetShaderVariables()
    {
        RenderSettings.fogColor = fogColor;
        RenderSettings.ambientLight = ambientLightColor;

        RenderSettings.fogStartDistance = fogDistanceStart;
        RenderSettings.fogEndDistance = fogDistanceEnd;

        Shader.SetGlobalColor(ambientVariableNameId, ambientLightColor);
        Shader.SetGlobalColor(colour1VariableNameId, colour1);
        Shader.SetGlobalColor(colour2VariableNameId, colour2);
        Shader.SetGlobalColor(colour3VariableNameId, colour3);

        Shader.SetGlobalFloat(cloudTimeNameId, cloudAniamtionTime);
        // The shader's real time comes straight from realtimeSinceStartup modulo 10, not from the
        // static realTime field.
        Shader.SetGlobalFloat(realTimeNameId, Time.realtimeSinceStartup % 10.0f);
    }

    public void LateUpdate()
    {
        if (animation == null)
        {
            return;
        }

        if (!animation.enabled)
        {
            return;
        }
        
        //only let this be called if the game is running
        if (Application.isPlaying)
        {
            SetStateTime();
        }

		// Advances 0.03 per second and wraps at 1, about 33 s per loop.
		cloudAniamtionTime += Time.deltaTime * 0.03f;

		if(cloudAniamtionTime > 1.0f)
		{
			cloudAniamtionTime--;
		}

        // Accumulated from DeltaRealtime and wrapped into the 0 to 10 range.
        realTime += DeltaRealtime.deltaRealtime;

        if(realTime > 10.0f)
        {
            realTime -= 10.0f;
        }

        SetShaderVariables();
    }

    static float realTime = 0.0f;
	static float cloudAniamtionTime = 0.0f;
    int cloudTimeNameId;
    int realTimeNameId;
    public LensFlare sunFlare;
}
