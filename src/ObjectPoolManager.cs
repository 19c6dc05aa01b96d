using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Reuses instances of prefabs instead of creating and destroying them. An instance handed back is
/// deactivated and kept across level loads until the same prefab is asked for again; every instance
/// handed out receives OnSpawn, so a reused one can reset itself.
/// </summary>
public static class ObjectPoolManager
{
	// Every instance the pool has made, with the prefab it was made from.
	private static Dictionary<GameObject, GameObject> prefabOfInstance = new Dictionary<GameObject, GameObject>();
	// The handed back instances of each prefab, waiting to be reused.
	private static Dictionary<GameObject, List<GameObject>> pools = new Dictionary<GameObject, List<GameObject>>();
	
	public static GameObject InstantiatePooled(GameObject prefab, Vector3 position, Quaternion rotation)
	{
		List<GameObject> pool;
		if (!pools.TryGetValue(prefab, out pool))
		{
			pool = new List<GameObject>();
			pools[prefab] = pool;
		}
		
		GameObject instance;
		if (pool.Count > 0)
		{
			instance = pool[pool.Count - 1];
			pool.RemoveAt(pool.Count - 1);
			instance.transform.position = position;
			instance.transform.rotation = rotation;
			instance.SetActive(true);
		}
		else
		{
			instance = Object.Instantiate(prefab, position, rotation) as GameObject;
			Object.DontDestroyOnLoad(instance);
			prefabOfInstance[instance] = prefab;
		}
		
		instance.SendMessage("OnSpawn", SendMessageOptions.DontRequireReceiver);
		return instance;
	}
	
	/// <summary>
	/// Hands an instance back to its pool, at the root so it outlives its parent. An object the pool
	/// did not make is destroyed; one already handed back stays as it is.
	/// </summary>
	public static void DestroyPooled(GameObject instance)
	{
		GameObject prefab;
		if (!prefabOfInstance.TryGetValue(instance, out prefab))
		{
			Object.Destroy(instance);
			return;
		}
		
		List<GameObject> pool = pools[prefab];
		if (!pool.Contains(instance))
		{
			instance.transform.parent = null;
			instance.SetActive(false);
			pool.Add(instance);
		}
	}
	
	/// <summary>
	/// Hands back every instance still out, before a level load, so none is left in the next level.
	/// </summary>
	public static void EndOfLevelAutoPool()
	{
		foreach (GameObject instance in new List<GameObject>(prefabOfInstance.Keys))
		{
			if (instance == null)
			{
				// Destroyed by something else, e.g. with a parent it was left under.
				prefabOfInstance.Remove(instance);
			}
			else
			{
				DestroyPooled(instance);
			}
		}
	}
}
