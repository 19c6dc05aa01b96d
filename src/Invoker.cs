using UnityEngine;
using System;

/// <summary>
/// A named list of calls wired in the inspector. Each call sends its method name, with an optional
/// argument, to a target GameObject, as SendMessage does. A call may name its target by tag instead,
/// since menus made from prefabs cannot hold scene objects; InitialiseInvokers finds those targets
/// once the scene's managers exist, and a call whose target is still missing is skipped.
/// </summary>
[Serializable]
public class Invoker
{
	public enum ArgumentType
	{
		None,
		Bool,
		Int,
		Float,
		String,
		Object
	}

	[Serializable]
	public class Call
	{
		public GameObject target;
		public string targetTag = string.Empty;
		public string methodName = string.Empty;
		public ArgumentType argumentType = ArgumentType.None;
		public bool boolArgument;
		public int intArgument;
		public float floatArgument;
		public string stringArgument = string.Empty;
		public UnityEngine.Object objectArgument;

		public object Argument
		{
			get
			{
				switch (argumentType)
				{
					case ArgumentType.Bool: return boolArgument;
					case ArgumentType.Int: return intArgument;
					case ArgumentType.Float: return floatArgument;
					case ArgumentType.String: return stringArgument;
					case ArgumentType.Object: return objectArgument;
				}
				return null;
			}
		}
	}

	public string name;
	/// <summary>
	/// When set, a target with no method of the call's name logs an error, as SendMessage does.
	/// </summary>
	public bool requireReceiver;
	public Call[] calls = new Call[0];

	public Invoker(string name, bool requireReceiver)
	{
		this.name = name;
		this.requireReceiver = requireReceiver;
	}

	public void InitialiseInvokers()
	{
		for (int i = 0; i < calls.Length; i++)
		{
			if (calls[i].target == null && calls[i].targetTag != string.Empty)
			{
				calls[i].target = CachedUniqueTagObjectMap.GetObject(calls[i].targetTag);
			}
		}
	}

	public void Fire()
	{
		Fire(false);
	}

	public void Fire(bool debug)
	{
		for (int i = 0; i < calls.Length; i++)
		{
			Call call = calls[i];
			if (call.target == null)
			{
				if (debug)
				{
					Debug.LogWarning(GetType().Name + " " + name + ": " + call.methodName + " has no target.");
				}
				continue;
			}

			if (debug)
			{
				Debug.Log(GetType().Name + " " + name + ": sending " + call.methodName + " to " + call.target.name + ".");
			}
			call.target.SendMessage(call.methodName, call.Argument, requireReceiver ? SendMessageOptions.RequireReceiver : SendMessageOptions.DontRequireReceiver);
		}
	}
}
