using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The first instance persists and owns the spawned prefabs. A later instance spawns its
/// initialisationOrder under the first one's transform and triggers the first one's PostLoad.
/// </summary>
public class InitialisationController : MonoBehaviour 
{
	// one shot post load message
	private static event System.Action onPostLoad;
	private static event System.Action onLatePostLoad;
	
	private static bool postLoadingCalled = false;
	
	public InitialisationParameters[] initialisationOrder;
	
	public string[] cacheTags;
	private List<string> cacheTagsList = new List<string>();

	private static InitialisationController instance;
	
	public static void RegisterPostLoadMessageObject (System.Action postLoad)
	{
		InitialisationController.onPostLoad += postLoad;
		
		// if the init scene is over it might be too late
		if (postLoadingCalled)
		{
			postLoad();
		}
	}
	
	public static void RegisterLatePostLoadMessageObject (System.Action postLoad)
	{
		InitialisationController.onLatePostLoad += postLoad;
		
		// if the init scene is over it might be too late
		if (postLoadingCalled)
		{
			postLoad();
		}		
	}
	
	public static void UnregisterPostLoadMessageObject (System.Action postLoad)
	{
		// Removes from both events, so one call undoes either registration.
		InitialisationController.onPostLoad -= postLoad;
		InitialisationController.onLatePostLoad -= postLoad;
	}
	
	void SpawnPrefabs(InitialisationParameters[] parameters)
	{
		for (int i = 0; i < parameters.Length; i++)
		{
			// A uniquely tagged entry reuses an existing object with the prefab's tag instead of
			// spawning a duplicate.
			if (parameters[i].Instance == null && parameters[i].uniquelyTagged)
			{
				parameters[i].Instance = CachedUniqueTagObjectMap.GetObject(parameters[i].prefab.tag);
			}
			
			if (parameters[i].Instance == null && parameters[i].activated)
			{
				parameters[i].Instantiate();
			}
			
			// An entry that may not instantiate and found no tagged object has nothing to keep or cache.
			if (parameters[i].Instance == null)
			{
				continue;
			}
			
			if (parameters[i].dontDestroyOnLoad)
			{
				parameters[i].Instance.gameObject.transform.parent = transform;
				parameters[i].Instance.gameObject.transform.localPosition = Vector3.zero;
					
				DontDestroyOnLoad (parameters[i].Instance.gameObject);
			}
				
			if (parameters[i].uniquelyTagged && !cacheTagsList.Contains(parameters[i].Instance.tag))
			{
				cacheTagsList.Add(parameters[i].Instance.tag);
			}
		}
	}
	
	public void Awake ()
	{
		if (instance != null && instance != this)
		{
			// Reset so callbacks registered during this scene's setup wait for PostLoad instead of
			// firing immediately.
			postLoadingCalled = false;
			
			// spawn the gameobject in the respective containers
			instance.SpawnPrefabs(initialisationOrder);
			
			// cache the tags
			CachedUniqueTagObjectMap.AquireCachedObjects(instance.cacheTagsList.ToArray());
			
			return;
		}
		
		instance = this;
		DontDestroyOnLoad (this.gameObject);
		
		postLoadingCalled = false;
		
		// cache the tags - redundant unless we don't go through the init scene
		if (cacheTags != null && cacheTags.Length > 0)
		{
			cacheTagsList.AddRange(cacheTags);
		}
		
		// spawn the gameobject in the respective containers
		SpawnPrefabs(initialisationOrder);
		
		// cache the tags
		CachedUniqueTagObjectMap.AquireCachedObjects(cacheTagsList.ToArray());
	}

	void Start () 
	{
		if (instance != null && instance != this)
		{
			instance.PostLoad();
			return;
		}
		
		PostLoad();	
	}
	
	private void PostLoad ()
	{
		postLoadingCalled = true;
		
		// post load is no longer called from level loads.
		// it is only called through the init start
		if (onPostLoad != null)
		{
			onPostLoad();
		}
		
		if (onLatePostLoad != null)
		{
			onLatePostLoad();
		}
	}
}
