/*
 * A persistent container that other code reparents loose objects to, reachable through the most
 * recently awakened instance. After each post-load broadcast it destroys its inactive children.
 */
using UnityEngine;

public class DynamicBin : MonoBehaviour {
	private static DynamicBin dynamicBinInstance;
	public static DynamicBin GetInstance()
	{
		return dynamicBinInstance;
	}
	
	public static bool InstanceExists()
	{
		return dynamicBinInstance!=null;
	}
	
	void Awake()
	{
		dynamicBinInstance = this;
		DontDestroyOnLoad(gameObject);
		
		InitialisationController.RegisterPostLoadMessageObject(OnPostLoad);
	}
	
	void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		PurgeDisabledChildren();	
	}
	
	private void PurgeDisabledChildren()
	{
		for (int i = 0; i < transform.childCount; i++)
		{
			Transform child = transform.GetChild(i);
			
			if (!child.gameObject.activeSelf)
			{
			      // Destroy takes effect at the end of the frame, so childCount and the indices
			      // stay valid during this loop.
			      Destroy(child.gameObject);	
			}
		}
	}
	
	void OnEnable()
	{
	}
}
