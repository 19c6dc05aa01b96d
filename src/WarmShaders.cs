/*
 * Warms up every shader once, on the first post-load message where the loaded level index is 2 or
 * more, then stops listening. Warmup only happens when Android data stripping is enabled.
 */
using UnityEngine;

public class WarmShaders : MonoBehaviour {

	public static void WarmAllShaders()
	{
		if( DataStrippingSettings.androidDataStrippingEnabled )
		{
			Shader.WarmupAllShaders ();
		}
	}

	void Awake()
	{
		InitialisationController.RegisterPostLoadMessageObject( OnPostLoad );
	}

    void OnPostLoad()
    {
		if( Application.loadedLevel >= 2 )
		{
			WarmAllShaders ();
			InitialisationController.UnregisterPostLoadMessageObject( OnPostLoad );
		}
    }

}
