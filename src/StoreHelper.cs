/*
 * Wraps the static Store restore call in a component instance method, so it has no effect until a
 * Store instance exists.
 */
using UnityEngine;

public class StoreHelper : MonoBehaviour {
	
	public void RestoreCompletedTransactions() {
		
		Store.RestoreCompletedTransactions();
	}
}
