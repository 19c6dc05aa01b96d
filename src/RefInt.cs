/*
 * Wraps an int in a class so that several holders can share one mutable value.
 */
using UnityEngine;

public class RefInt {

	public int value;

	public RefInt(int value){
		this.value = value;
	}

}
