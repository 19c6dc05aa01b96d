/*
 * Switches the UI between the normal HUD menu and a cut-scene menu through UIMenuManager, which is
 * fetched on first use. When useTimout is set, Update counts the timer down while the cut-scene
 * HUD is active and switches back once it falls below zero.
 */
using UnityEngine;


public class CutSceneHudController : MonoBehaviour
{

	public string hudMenuName = "HUD";
	
	public string cutSceneMenuName = "HUDPauseOnly";
	
	bool cutSceneHudActive = false;

	public bool useTimout = false;
	public float timeout = 0.0f;
	float timer;
	
    UIMenuManager uiMenuManger;
	
	void Initialise()
	{
		uiMenuManger = UIMenuManager.GetInstance();
	}

    void Update()
    {
		if(useTimout)
		{
			if (cutSceneHudActive)
			{
				timer -= Time.deltaTime;
				
				if (timer < 0.0f)
				{
					DeactivateCutSceneHUD();
				}
			}

		}
    }
	
	public void ActivateCutSceneHUD()
	{
		if(uiMenuManger == null)
		{
			Initialise();
		}

		cutSceneHudActive = true;

		// The countdown restarts with every activation, even if the cut-scene HUD is already up.
		timer = timeout;
		uiMenuManger.TransitionToMenu(cutSceneMenuName, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Pop);
	}

	public void DeactivateCutSceneHUD()
	{
		if(uiMenuManger == null)
		{
			Initialise();
		}

		cutSceneHudActive = false;

		uiMenuManger.TransitionToMenu(hudMenuName, UIMenuManager.TransitionType.ForwardAlternative, UIMenuManager.StackOptions.Pop);
	}

}
