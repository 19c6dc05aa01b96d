/*
 * When the store item updates, sets its quantity to 1 if the chapter is fully unlocked, fetching
 * both components again on every call.
 */
using UnityEngine;

public class UnlockLevelsItem : MonoBehaviour
{
	public int chapterIndex;
	
	private StoreItem storeItem;
	private PersistantLevelDataManager levelData;
	
	void OnUpdateStoreItem()
	{
		storeItem = GetComponent<StoreItem>();
		levelData = PersistantLevelDataManager.GetInstance();
		
		if(levelData.ChapterCompletelyUnlocked(chapterIndex))
			storeItem.SetQuantity(1);
	}
}
