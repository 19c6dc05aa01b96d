using UnityEngine;
using System;

/// <summary>
/// What confirming a message menu does: whoever opens the message sets the callback, and the
/// confirm button's invoker calls Confirm.
/// </summary>
public class MessageCallback : MonoBehaviour
{
	private Action callback;

	public void SetCallback(Action newCallback)
	{
		callback = newCallback;
	}

	public void Confirm()
	{
		if (callback != null)
		{
			callback();
		}
	}
}
