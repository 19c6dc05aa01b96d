using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Reflection;
using UnityEngine;
using UnityStandIn;
using Object = UnityEngine.Object;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// A fresh game process for each test: the game's and the stand-ins' statics start over, saves go to
// a new folder (or the one given, to play a later run of the same device), and scene 0 is what build makes.
public static class World
{
	public static string Start(Action build, string dataPath = null)
	{
		ResetStatics();
		dataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", dataPath);
		Engine.AddScene(0, "Boot", build);
		Engine.Run(1, Frame);
		return dataPath;
	}

	public const float Frame = 1.0f / 30.0f;

	public static void Run(float seconds)
	{
		Engine.Run(Mathf.CeilToInt(seconds / Frame), Frame);
	}

	public static T Add<T>(string name) where T : Component
	{
		return new GameObject(name).AddComponent<T>();
	}

	public static bool ErrorLogged()
	{
		return Engine.Log.Exists(line => line.StartsWith("Error"));
	}

	// The statics as the process began, taken before the first test runs; .NET cannot run a type's initializer twice.
	private static List<KeyValuePair<FieldInfo, object>> initial;

	private static void ResetStatics()
	{
		if (initial == null)
		{
			initial = new List<KeyValuePair<FieldInfo, object>>();
			foreach (Assembly assembly in new[] { typeof(InitialisationController).Assembly, typeof(Engine).Assembly })
			{
				foreach (Type type in assembly.GetTypes())
				{
					if (!type.IsGenericTypeDefinition)
					{
						RuntimeHelpers.RunClassConstructor(type.TypeHandle);
						foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (!field.IsLiteral)
							{
								initial.Add(new KeyValuePair<FieldInfo, object>(field, Copy(field.GetValue(null))));
							}
						}
					}
				}
			}
		}
		foreach (KeyValuePair<FieldInfo, object> pair in initial)
		{
			if (!pair.Key.IsInitOnly)
			{
				pair.Key.SetValue(null, Copy(pair.Value));
			}
			else if (pair.Value is IList || pair.Value is IDictionary)
			{
				Refill(pair.Key.GetValue(null), pair.Value);
			}
		}
	}

	private static object Copy(object value)
	{
		if (value == null || value is string || value is Delegate || value.GetType().IsValueType || value is Object)
		{
			return value;
		}
		if (value is Array)
		{
			return ((Array)value).Clone();
		}
		if (value is IList || value is IDictionary)
		{
			object copy = Activator.CreateInstance(value.GetType());
			Refill(copy, value);
			return copy;
		}
		if (value.GetType().Assembly == typeof(InitialisationController).Assembly || value.GetType().Assembly == typeof(Engine).Assembly)
		{
			return typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null);
		}
		return value;
	}

	private static void Refill(object target, object source)
	{
		if (source is IDictionary)
		{
			((IDictionary)target).Clear();
			foreach (DictionaryEntry entry in (IDictionary)source)
			{
				((IDictionary)target).Add(entry.Key, entry.Value);
			}
		}
		else
		{
			((IList)target).Clear();
			foreach (object item in (IList)source)
			{
				((IList)target).Add(item);
			}
		}
	}
}
