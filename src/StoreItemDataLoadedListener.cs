/*
 * Holds a single public flag and has no behaviour.
 */
using UnityEngine;

public class StoreItemDataLoadedListener : MonoBehaviour {
	public bool removeMe = true;
}
