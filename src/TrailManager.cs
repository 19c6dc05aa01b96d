/*
 * Tracks at most one live trail, spawned from the object pool under trailParent. Ending or killing
 * a trail reparents it to the DynamicBin and hands it to its RecycleObject, with a delay when
 * ended and none when killed. Both need a DynamicBin instance to exist.
 */
using UnityEngine;

public class TrailManager : MonoBehaviour {

	public GameObject trailPrefab;
	public Transform trailParent;

	public TrailRenderer TrailRenderer
	{
		get{ return trailRenderer;}
	}

	private TrailRenderer trailRenderer;
	GameObject currentTrail;

	private void Awake()
	{
		if(trailParent == null)
		{
			trailParent = transform;
		}
	}

	public bool HasTrail()
	{
		return currentTrail != null;
	}

	public GameObject StartNewTrail(Vector3 position, Quaternion rotation)
	{
		if(enabled)
		{
			// Any current trail is ended first, so only one trail stays tracked.
			EndTrail ();

			if (trailPrefab == null) {
		
				return null;		
			}

			currentTrail = ObjectPoolManager.InstantiatePooled (trailPrefab, position, rotation);
			currentTrail.transform.parent = trailParent;

			trailRenderer = currentTrail.GetComponent<TrailRenderer>();

			return currentTrail;
		}
		return null;

	}

	public GameObject StartNewTrail()
	{
		return StartNewTrail(trailParent.position, trailParent.rotation);
	}
	
	public void EndTrail()
	{
		if (currentTrail != null) {
			currentTrail.transform.parent = DynamicBin.GetInstance().transform;
			RecycleObject recycleObject = currentTrail.GetComponent<RecycleObject>();
			if (recycleObject != null) {
				
				float delay = recycleObject.GetDelayLongest();
				if (trailRenderer != null) {
					// Recycling waits for the longer of the two times, so the trail can fade out.
					// A 0.5 second delay with a 2 second trail time waits 2 seconds.
					delay = Mathf.Max(delay,trailRenderer.time);
				}
				recycleObject.RecycleInSeconds(delay);
			}
			currentTrail.SendMessage("OnEndTrail", SendMessageOptions.DontRequireReceiver);
			currentTrail = null;
			trailRenderer = null;
		}
	}

	public void KillTrail()
	{
		if(currentTrail != null)
		{
			currentTrail.transform.parent = DynamicBin.GetInstance().transform;
			RecycleObject recycleObject = currentTrail.GetComponent<RecycleObject>();
			if (recycleObject != null) {
				recycleObject.RecycleInSeconds(0);
			}
			
			currentTrail = null;
			trailRenderer = null;
		}
	}
}
