/*
 * Keeps one static map from tag to GameObject, filled in three ways: explicit registration, a
 * FindWithTag lookup on a miss, and a bulk refresh that re-finds lost entries. A destroyed object
 * compares equal to null, so every path treats a null value as a miss and looks the tag up again.
 */
using UnityEngine;
using System.Collections.Generic;

public class CachedUniqueTagObjectMap 
{
	private static bool debug = false;
	
	private static bool preCached = false;	
	private static Dictionary<string, GameObject> cachedObjects = new Dictionary<string, GameObject>(50);
	
	// call from a persistant object
	public static void AquireCachedObjects(string[] preCacheTags)
	{
		// The keys are copied to an array first, so values can be reassigned in the loop without
		// enumerating the live key collection.
		string[] cachedTags = new string[cachedObjects.Keys.Count];
		cachedObjects.Keys.CopyTo(cachedTags, 0);

		for (int i = 0; i < cachedTags.Length; i++)
		{
			if (cachedObjects[cachedTags[i]] == null)
			{
				cachedObjects[cachedTags[i]] = GameObject.FindWithTag(cachedTags[i]);
			}
		}

		// The requested tags are added only on the first call; later calls only refresh tags
		// already in the map.
		if (!preCached)
		{
			preCached = true;
			
			string preCacheTag;
			GameObject gameObjectWithTag;
			
			// now precache all the stuff
			for (int i = 0; i < preCacheTags.Length; i++)
			{
				preCacheTag = preCacheTags[i];
				
				gameObjectWithTag = null;
				
				if (cachedObjects.ContainsKey(preCacheTag))
				{
					gameObjectWithTag = cachedObjects[preCacheTag];
					
					if (gameObjectWithTag == null)
					{
						cachedObjects[preCacheTag] = GameObject.FindWithTag(preCacheTag);
					}
				}
				else
				{
					cachedObjects[preCacheTag] = GameObject.FindWithTag(preCacheTag);
				}
				
			}		
		}
	}
	
	public static void SetCachedObject(string tag, GameObject cachedObject)
	{
		if( tag == null || tag == string.Empty)
		{
			return;
		}
		if (debug && cachedObjects.ContainsKey(tag) && cachedObjects[tag] != null)
		{
			Debug.Log("CachedUniqueTagObjectMap.SetCachedObject() : Cached object overridden. tag: " + tag);
		}
		cachedObjects[tag] = cachedObject;
	}
	
	public static GameObject GetObject(string tag)
	{
		if(tag == null || tag == string.Empty)
		{
			return null;
		}
		if (cachedObjects.ContainsKey(tag) && cachedObjects[tag] != null)
		{
			return cachedObjects[tag];
		}
		
		GameObject unityAnswer = GameObject.FindWithTag(tag);
		// A failed lookup is stored as null, which later calls treat as a miss and retry.
		cachedObjects[tag] = unityAnswer;
		return unityAnswer;
	}
}
