/*
 * Clears a light's culling mask at low quality levels and restores its original mask otherwise,
 * rechecking the quality level every frame.
 */
using UnityEngine;


public class LightQualitySettingsSwitch : MonoBehaviour
{
	static int lightsOffQualityLevel = 0;
			
	LayerMask nothing = new LayerMask();
	LayerMask defaultMask;
	int lastQuality;

	void Awake()
	{
		// Without a light, the component disables itself.
		if (light == null)
		{
			enabled = false;
			return;
		}
		
		defaultMask = light.cullingMask;
		
		SetCullingMask( QualitySettings.GetQualityLevel() );
	}
	
	void Update ()
	{
		int qualityLevel = QualitySettings.GetQualityLevel();
		
		if (lastQuality != qualityLevel)
		{
			SetCullingMask( qualityLevel );
		}
	}
	
	void SetCullingMask( int qualityLevel )
	{
		lastQuality = qualityLevel;
		
		// With lightsOffQualityLevel at 0, only level 0 or below clears the mask.
		if ( qualityLevel <= lightsOffQualityLevel )
		{
			light.cullingMask = nothing;	
		}
		else
		{
			light.cullingMask = defaultMask;
		}
	}
}
