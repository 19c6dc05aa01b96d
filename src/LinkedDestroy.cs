using UnityEngine;

/// <summary>
/// Linked destrop. Utility class that packs numerous destroys into a single event.
/// Eg. Shut down the mother ship and All the extra moving parts blow up.
/// </summary>
public class LinkedDestroy : MonoBehaviour
{
	public GameObject[] objectsToDestroy;
		
	/// <summary>
	/// Destroying this object takes the linked objects with it; nulls and already destroyed entries
	/// are skipped.
	/// </summary>
	void OnDestroy ()
	{
		if( objectsToDestroy == null){
			return;
		}
		
		for(int i = 0; i < objectsToDestroy.Length; i++){
			GameObject go = objectsToDestroy[i];
			if (go == null){
				continue;	
			}
			Destroy(go);
		}
	}
}
