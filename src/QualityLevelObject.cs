/*
 * After each post-load message, sets this object active according to the array entry for the
 * current quality level, or to defaultActivated when the array has no entry for that level; it
 * unregisters when destroyed.
 */
using UnityEngine;





public class QualityLevelObject : MonoBehaviour
{
	public bool defaultActivated = true;
	public bool[] activateOnQualitySettingsIndex;

	// Use this for initialization
	void Awake ()
	{
		InitialisationController.RegisterPostLoadMessageObject(UpdateActiveState);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(UpdateActiveState);
	}
	
	void UpdateActiveState()
	{
		int qualityLevelIndex = QualitySettings.GetQualityLevel();
		
		if (qualityLevelIndex < activateOnQualitySettingsIndex.Length)
		{
			bool activate = activateOnQualitySettingsIndex[qualityLevelIndex];
			if (gameObject.activeSelf != activate)
			{
				gameObject.SetActive(activate);
			}
		}
		else
		{
			gameObject.SetActive(defaultActivated);
		}
	}
}
