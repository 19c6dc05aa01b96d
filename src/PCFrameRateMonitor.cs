/*
 * Holds a low frame rate prompt and menus; its callbacks are empty.
 */
using UnityEngine;

public class PCFrameRateMonitor : MonoBehaviour 
{
	public UIMenu lowFrameRatePrompt;
	public UIMenu[] proptMenus;

	void Awake()
	{
	}

	void Start()
	{
	}

	void LateUpdate()
	{
	}
}
