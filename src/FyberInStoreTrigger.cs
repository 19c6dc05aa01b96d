/*
 * On Google Play and iOS this subscribes to UI menu changes for the component's lifetime and
 * unsubscribes in OnDestroy, so the static event lets go of it. The handler only repeats the
 * platform check.
 */
using UnityEngine;

public class FyberInStoreTrigger : MonoBehaviour
{	
	public UIMenu[] storeMenus;
	public UIMenu[] ignoreChangeMenus;

	public void Awake()
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		UIMenuManager.onUIMenuChanged += MenuChanged;
	}

	public void OnDestroy()
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;

		UIMenuManager.onUIMenuChanged -= MenuChanged;
	}
	
	void MenuChanged(UIMenu newMenu, UIMenu oldMenu)
	{
		if(Platforms.platform != Platform.GooglePlay && Platforms.platform != Platform.iOS)
			return;
	}
}
