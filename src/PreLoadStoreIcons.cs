/*
 * After each post-load message, checks whether the loaded scene index has reached
 * firstLevelSceneIndex; the first time it has, loads every store item's icon, then disables and
 * unregisters itself so this happens once.
 */
using UnityEngine;





public class PreLoadStoreIcons : MonoBehaviour
{
	void Awake ()
	{
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		if (Application.loadedLevel >= PersistantLevelDataManager.GetInstance().firstLevelSceneIndex)
		{
			PreLoad();
			enabled = false;
			InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
		}
	}
	
	void PreLoad()
	{
		StoreItem[] items = Store.GetStoreItems();
		
		for(int i = 0; i < items.Length; i++)
		{
			items[i].LoadIcon();
		}
	}
}
