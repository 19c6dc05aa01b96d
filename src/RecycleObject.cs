using UnityEngine;

/// <summary>
/// Hands its object back to the pool when asked, after a delay that lets its effects play out.
/// </summary>
public class RecycleObject : MonoBehaviour
{
	/// <summary>
	/// The longest its effects take to play out once they end, e.g. a fading trail.
	/// </summary>
	public float delay = 0.0f;
	
	public float GetDelayLongest()
	{
		return delay;
	}
	
	public void RecycleInSeconds(float seconds)
	{
		Invoke("Recycle", seconds);
	}
	
	void Recycle()
	{
		ObjectPoolManager.DestroyPooled(gameObject);
	}
}
