/*
 * On Awake, registers this GameObject in the shared tag cache under its own tag, or warns if it is
 * untagged.
 */
using UnityEngine;

public class CachedTag : MonoBehaviour {
	
	void Awake()
	{
		// register the cached tag object
		if (gameObject.tag != "Untagged")
		{
			CachedUniqueTagObjectMap.SetCachedObject(gameObject.tag, gameObject);
		}
		else
		{
			Debug.LogWarning("CachedTag.Awake(): No tag on cachedTag.gameObject " + gameObject.name + ".");
		}
	}
}
