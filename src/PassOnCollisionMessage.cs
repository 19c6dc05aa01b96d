/*
 * Relays each collision to every listener as an OnCollisionEnter message, not requiring a
 * receiver.
 */
using UnityEngine;

public class PassOnCollisionMessage : MonoBehaviour
{
	public GameObject [] listeners;

	void OnCollisionEnter(Collision collision)
	{
		for (int i=0; i<listeners.Length; ++i)
		{
			listeners[i].SendMessage("OnCollisionEnter", collision, SendMessageOptions.DontRequireReceiver);
		}
	}
}
