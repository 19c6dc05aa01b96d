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

// A fresh game process for each test: the game's and the stand-ins' statics start over, the saves are
// wiped (or kept when the last run's folder is given, to play a later run on the same device), and
// scene 0 is what build makes.
public static class World
{
	// One save folder for the test process: the game reads its path once, as a device's never changes.
	private static readonly string saves = Path.Combine(Path.GetTempPath(), "game-tests", Environment.ProcessId.ToString());

	public static string Start(Action build, string dataPath = null)
	{
		if (dataPath == null && Directory.Exists(saves))
		{
			Directory.Delete(saves, true);
		}
		Directory.CreateDirectory(saves);
		Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", saves);
		EndProcess();
		ResetStatics();
		Engine.AddScene(0, "Boot", build);
		Engine.Run(1, Frame);
		return saves;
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

	// The last test's scene objects go with its process: they count as destroyed, with no script called.
	private static void EndProcess()
	{
		FieldInfo destroyed = typeof(Object).GetField("destroyed", BindingFlags.Instance | BindingFlags.NonPublic);
		FieldInfo asset = typeof(GameObject).GetField("asset", BindingFlags.Instance | BindingFlags.NonPublic);
		foreach (GameObject go in (List<GameObject>)typeof(Engine).GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null))
		{
			if ((bool)asset.GetValue(go.transform.root.gameObject))
			{
				continue;
			}
			foreach (Component component in go.GetComponents<Component>())
			{
				destroyed.SetValue(component, true);
			}
			destroyed.SetValue(go, true);
		}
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
