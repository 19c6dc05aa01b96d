/*
 * When activated, statically batches the meshes under this object once the late post-load
 * broadcast arrives.
 */
using UnityEngine;

public class StaticBatch : MonoBehaviour {
	public bool activated = true;
	
	public void Awake()
	{
		InitialisationController.RegisterLatePostLoadMessageObject(OnPostLoad);
	}
	
	public void OnDestroy()
	{
		InitialisationController.UnregisterPostLoadMessageObject(OnPostLoad);
	}
	
	public void OnPostLoad()
	{
		if (activated)
		{
			StaticBatchingUtility.Combine(gameObject);	
		}
	}
}
