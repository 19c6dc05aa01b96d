// Stand-in for the Unity engine: the host's frame loop, which the example and the tests drive.
// It registers the scenes a build would hold, loads them, and runs the scripts' lifecycle by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityStandIn
{
	public static class Engine
	{
		private class Scene
		{
			public int index;
			public string name;
			public Action build;
		}

		private class PendingInvoke
		{
			public MonoBehaviour owner;
			public string methodName;
			public float time;
		}

		private class PendingLoad
		{
			public Scene scene;
			public bool additive;
			public AsyncOperation operation;
		}

		private const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static SortedList<int, Scene> scenes = new SortedList<int, Scene>();
		private static List<GameObject> objects = new List<GameObject>();
		private static List<Component> live = new List<Component>();
		private static List<GameObject> unawoken = new List<GameObject>();
		private static List<Action> posted = new List<Action>();
		private static List<Coroutine> coroutines = new List<Coroutine>();
		private static List<PendingInvoke> invokes = new List<PendingInvoke>();
		private static List<KeyValuePair<Object, float>> destroys = new List<KeyValuePair<Object, float>>();
		private static List<PendingLoad> loads = new List<PendingLoad>();
		private static Dictionary<string, MethodInfo[]> methodCache = new Dictionary<string, MethodInfo[]>();
		private static int running;
		private static int building;
		private static bool started;

		// Every message the game logged, as "Log: ...", "Warning: ..." or "Error: ...".
		public static List<string> Log = new List<string>();
		// The project's layer names by index: Unity's own, then the ones the example or a test defines.
		public static string[] Layers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null,
			null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null };
		// When set, each log line is also written to the console as it comes.
		public static bool EchoLog;
		// The project's Script Execution Order: a script type's place (default 0) in Awake to Start, Update,
		// LateUpdate and FixedUpdate; the lower goes first, and ties keep the order the parts came in.
		public static Dictionary<Type, int> ExecutionOrder = new Dictionary<Type, int>();

		// Registers a scene under its build index and name; build creates its objects and sets their fields as the inspector would.
		public static void AddScene(int buildIndex, string name, Action build)
		{
			scenes[buildIndex] = new Scene { index = buildIndex, name = name, build = build };
		}

		// An asset object outside every scene, for Instantiate: it is never awoken, updated or found.
		public static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.asset = true;
			return prefab;
		}

		// Starts the player on scene 0 the first time, then runs the given number of frames of the given length.
		public static void Run(int frames, float frameSeconds)
		{
			if (!started)
			{
				started = true;
				running++;
				PerformLoad(new PendingLoad { scene = scenes.Values[0], operation = new AsyncOperation() });
				running--;
			}
			for (int i = 0; i < frames; i++)
			{
				running++;
				try
				{
					Frame(frameSeconds);
				}
				finally
				{
					running--;
				}
			}
		}

		// Sends OnApplicationFocus and OnApplicationPause to every script, as a device does when the game goes to
		// the background (focus lost, then paused) and back (resumed, then focused).
		public static void SetPaused(bool paused)
		{
			running++;
			if (paused)
			{
				SendToAll("OnApplicationFocus", false);
				SendToAll("OnApplicationPause", true);
			}
			else
			{
				SendToAll("OnApplicationPause", false);
				SendToAll("OnApplicationFocus", true);
			}
			running--;
		}

		internal static void Post(Action action)
		{
			posted.Add(action);
		}

		private static void Frame(float frameSeconds)
		{
			Time.Advance(frameSeconds);
			AwakePending();
			Action[] due = posted.ToArray();
			posted.Clear();
			foreach (Action action in due)
			{
				action();
			}
			RunStarts();
			while (Time.fixedTime + Time.fixedDeltaTime <= Time.time)
			{
				Time.StepFixed();
				foreach (Component c in Ordered())
				{
					if (IsRunning(c))
					{
						if (c is MonoBehaviour)
						{
							Call(c, "FixedUpdate");
						}
						else
						{
							c.FixedTick(Time.fixedDeltaTime);
						}
					}
				}
				Time.EndFixed();
			}
			SendToStarted("Update");
			RunInvokes();
			ResumeCoroutines(false);
			foreach (Component c in live.ToArray())
			{
				if (!(c is MonoBehaviour) && IsRunning(c))
				{
					c.Tick(Time.deltaTime);
				}
			}
			RunStarts();
			SendToStarted("LateUpdate");
			ResumeCoroutines(true);
			Input.EndFrame();
			for (int i = 0; i < destroys.Count; i++)
			{
				if (destroys[i].Value <= Time.time)
				{
					Object doomed = destroys[i].Key;
					destroys.RemoveAt(i--);
					DestroyNow(doomed);
				}
			}
			while (loads.Count > 0)
			{
				PendingLoad load = loads[0];
				loads.RemoveAt(0);
				PerformLoad(load);
			}
		}

		// Refresh keeps onEnableCalled true exactly while the part is awake, enabled and active in the hierarchy.
		private static bool IsRunning(Component c)
		{
			return !c.destroyed && c.onEnableCalled;
		}

		// The live parts in the project's execution order.
		private static Component[] Ordered()
		{
			return live.OrderBy(Order).ToArray();
		}

		private static int Order(Component c)
		{
			int order;
			ExecutionOrder.TryGetValue(c.GetType(), out order);
			return order;
		}

		private static void RunStarts()
		{
			foreach (Component c in Ordered())
			{
				if (c is MonoBehaviour && !c.started && IsRunning(c))
				{
					c.started = true;
					Call(c, "Start");
				}
			}
		}

		private static void SendToStarted(string methodName)
		{
			foreach (Component c in Ordered())
			{
				if (c is MonoBehaviour && c.started && IsRunning(c))
				{
					Call(c, methodName);
				}
			}
		}

		private static void SendToAll(string methodName, object value)
		{
			foreach (Component c in live.ToArray())
			{
				if (c is MonoBehaviour && IsRunning(c))
				{
					Call(c, methodName, value);
				}
			}
		}

		// ---- objects and their lifecycle ----

		internal static void Register(GameObject go)
		{
			objects.Add(go);
			unawoken.Add(go);
		}

		private static bool IsAsset(GameObject go)
		{
			return go.transform.root.gameObject.asset;
		}

		internal static IEnumerable<GameObject> SceneObjects()
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (!go.destroyed && !IsAsset(go))
				{
					yield return go;
				}
			}
		}

		internal static Object FindObjectOfType(Type type)
		{
			foreach (GameObject go in SceneObjects())
			{
				Component found = go.activeInHierarchy ? go.GetComponent(type) : null;
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		// The parts of the objects that wait, with their children's, wake in the project's execution order.
		private static void AwakePending()
		{
			while (unawoken.Count > 0)
			{
				List<GameObject> pending = new List<GameObject>();
				foreach (GameObject go in unawoken.ToArray())
				{
					if (!go.destroyed && !IsAsset(go) && !pending.Contains(go))
					{
						Collect(go, pending);
					}
				}
				unawoken.Clear();
				foreach (Component c in pending.SelectMany(go => go.components.ToArray()).Distinct().OrderBy(Order).ToArray())
				{
					RefreshPart(c);
				}
			}
		}

		// Brings the components of an object and its children in line with their active and enabled state:
		// Awake once when first active, OnEnable and OnDisable as they turn on and off.
		// Objects made by the example or a test between frames, or while a scene is built, wait for the engine.
		internal static void Refresh(GameObject go)
		{
			if (go == null || IsAsset(go))
			{
				return;
			}
			foreach (Component c in go.components.ToArray())
			{
				RefreshPart(c);
			}
			foreach (Transform child in go.transform.children.ToArray())
			{
				Refresh(child.gameObject);
			}
		}

		private static void RefreshPart(Component c)
		{
			GameObject go = c.owner;
			if (c.destroyed)
			{
				return;
			}
			if (!c.awoken && go.activeInHierarchy)
			{
				if (running == 0 || building > 0)
				{
					if (!unawoken.Contains(go))
					{
						unawoken.Add(go);
					}
					return;
				}
				c.awoken = true;
				live.Add(c);
				Call(c, "Awake");
			}
			bool shouldEnable = c.awoken && c.IsEnabled && go.activeInHierarchy;
			if (shouldEnable && !c.onEnableCalled)
			{
				c.onEnableCalled = true;
				Call(c, "OnEnable");
			}
			else if (!shouldEnable && c.onEnableCalled)
			{
				c.onEnableCalled = false;
				Call(c, "OnDisable");
				if (!go.activeInHierarchy)
				{
					StopCoroutines(c as MonoBehaviour);
				}
			}
		}

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.destroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if (go != null)
			{
				List<GameObject> doomed = new List<GameObject>();
				Collect(go, doomed);
				foreach (GameObject d in doomed)
				{
					foreach (Component c in d.components.ToArray())
					{
						Disable(c);
					}
				}
				foreach (GameObject d in doomed)
				{
					foreach (Component c in d.components.ToArray())
					{
						Kill(c);
					}
					d.destroyed = true;
					objects.Remove(d);
					unawoken.Remove(d);
				}
				go.transform.SetParentKeepingLocal(null);
			}
			else if (component != null && !(component is Transform))
			{
				// Only parts other than Transform reach this branch; a Transform passed here is
				// ignored without a message, unlike Unity, which logs an error telling the caller
				// to destroy the game object instead.
				Disable(component);
				Kill(component);
				component.owner.components.Remove(component);
			}
			else if (component == null)
			{
				obj.destroyed = true;
			}
		}

		private static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children)
			{
				Collect(child.gameObject, into);
			}
		}

		private static void Disable(Component c)
		{
			if (c.onEnableCalled)
			{
				c.onEnableCalled = false;
				Call(c, "OnDisable");
			}
		}

		private static void Kill(Component c)
		{
			if (c.awoken)
			{
				Call(c, "OnDestroy");
			}
			c.destroyed = true;
			live.Remove(c);
			StopCoroutines(c as MonoBehaviour);
			invokes.RemoveAll(i => i.owner == (object)c);
		}

		// ---- messages by name ----

		private static MethodInfo[] Methods(Type type, string methodName)
		{
			string key = type.FullName + ":" + methodName;
			MethodInfo[] found;
			if (!methodCache.TryGetValue(key, out found))
			{
				List<MethodInfo> list = new List<MethodInfo>();
				for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(AllInstance))
					{
						if (m.Name == methodName && m.GetParameters().Length <= 1)
						{
							list.Add(m);
						}
					}
				}
				found = list.ToArray();
				methodCache[key] = found;
			}
			return found;
		}

		private static bool Call(Component c, string methodName)
		{
			return Call(c, methodName, null);
		}

		// Calls the script's method of that name with no argument or with the value, as Unity's messages do.
		private static bool Call(Component c, string methodName, object value)
		{
			if (!(c is MonoBehaviour))
			{
				return false;
			}
			MethodInfo chosen = null;
			foreach (MethodInfo m in Methods(c.GetType(), methodName))
			{
				ParameterInfo[] parameters = m.GetParameters();
				Type type = parameters.Length == 1 ? parameters[0].ParameterType : null;
				// As the engine's reflection call, an integer goes to an enum of its underlying type.
				bool fits = type == null || (value == null ? !type.IsValueType || parameters[0].HasDefaultValue : type.IsInstanceOfType(value) || (type.IsEnum && Enum.GetUnderlyingType(type) == value.GetType()));
				if (fits && (chosen == null || (parameters.Length == 1) == (value != null)))
				{
					chosen = m;
				}
			}
			if (chosen == null)
			{
				return false;
			}
			object[] args = null;
			if (chosen.GetParameters().Length == 1)
			{
				ParameterInfo p = chosen.GetParameters()[0];
				args = new object[] { value == null ? (p.HasDefaultValue ? p.DefaultValue : null) : p.ParameterType.IsEnum ? Enum.ToObject(p.ParameterType, value) : value };
			}
			try
			{
				IEnumerator routine = chosen.Invoke(c, args) as IEnumerator;
				if (routine != null)
				{
					StartCoroutine((MonoBehaviour)c, routine);
				}
			}
			catch (TargetInvocationException e)
			{
				Debug.LogError(e.InnerException.ToString());
			}
			return true;
		}

		internal static bool Deliver(GameObject go, string methodName, object value)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.components.ToArray())
				{
					if (!c.destroyed)
					{
						received |= Call(c, methodName, value);
					}
				}
			}
			return received;
		}

		internal static void CheckReceiver(bool received, GameObject go, string methodName, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + go.name + "!");
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string methodName, float delay)
		{
			invokes.Add(new PendingInvoke { owner = owner, methodName = methodName, time = Time.time + delay });
		}

		internal static void CancelInvokes(MonoBehaviour owner, string methodName)
		{
			invokes.RemoveAll(i => i.owner == owner && (methodName == null || i.methodName == methodName));
		}

		internal static bool IsInvoking(MonoBehaviour owner, string methodName)
		{
			return invokes.Exists(i => i.owner == owner && i.methodName == methodName);
		}

		private static void RunInvokes()
		{
			foreach (PendingInvoke pending in invokes.ToArray())
			{
				if (pending.time <= Time.time && invokes.Remove(pending) && !pending.owner.destroyed)
				{
					Call(pending.owner, pending.methodName);
				}
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine coroutine = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(coroutine);
			Step(coroutine);
			return coroutine;
		}

		internal static void StopCoroutines(MonoBehaviour owner)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				if (coroutine.owner == (object)owner)
				{
					coroutine.finished = true;
					coroutines.Remove(coroutine);
				}
			}
		}

		private static void Step(Coroutine coroutine)
		{
			coroutine.steppedFrame = Time.frameCount;
			try
			{
				if (!coroutine.routine.MoveNext())
				{
					coroutine.finished = true;
				}
			}
			catch (Exception e)
			{
				Debug.LogError(e.ToString());
				coroutine.finished = true;
			}
			if (coroutine.finished)
			{
				coroutines.Remove(coroutine);
				return;
			}
			coroutine.waitingFor = coroutine.routine.Current;
			WaitForSeconds wait = coroutine.waitingFor as WaitForSeconds;
			if (wait != null)
			{
				coroutine.resumeTime = Time.time + wait.seconds;
			}
		}

		private static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine coroutine in coroutines.ToArray())
			{
				object waitingFor = coroutine.waitingFor;
				bool ready;
				if (coroutine.finished)
				{
					continue;
				}
				if (endOfFrame)
				{
					ready = waitingFor is WaitForEndOfFrame;
				}
				else if (waitingFor is WaitForEndOfFrame || coroutine.steppedFrame == Time.frameCount)
				{
					ready = false;
				}
				else if (waitingFor is WaitForSeconds)
				{
					ready = Time.time >= coroutine.resumeTime;
				}
				else if (waitingFor is Coroutine)
				{
					ready = ((Coroutine)waitingFor).finished;
				}
				else if (waitingFor is AsyncOperation)
				{
					ready = ((AsyncOperation)waitingFor).isDone;
				}
				else
				{
					ready = true;
				}
				if (ready)
				{
					Step(coroutine);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			GameObject source = original as GameObject;
			if (source == null && original is Component)
			{
				source = ((Component)original).gameObject;
			}
			if (source == null)
			{
				return original.CloneAsset();
			}
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyHierarchy(source, null, map);
			foreach (KeyValuePair<object, object> pair in map)
			{
				if (pair.Key is Component)
				{
					CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map, 0);
				}
			}
			copy.name = source.name + "(Clone)";
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation.Value;
			}
			Refresh(copy);
			return (Object)map[original];
		}

		private static GameObject CopyHierarchy(GameObject source, Transform parent, Dictionary<object, object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.SetActiveQuietly(source.activeSelf);
			copy.transform.SetParentKeepingLocal(parent);
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (Component c in source.components)
			{
				if (!(c is Transform) && !c.destroyed)
				{
					Component made = (Component)Activator.CreateInstance(c.GetType(), true);
					made.owner = copy;
					copy.components.Add(made);
					map[c] = made;
				}
			}
			foreach (Transform child in source.transform.children)
			{
				CopyHierarchy(child.gameObject, copy.transform, map);
			}
			return copy;
		}

		// Copies what Unity serializes: every field of the engine's own parts, and a script's public or
		// [SerializeField] fields of serializable types; references into the original point into the copy.
		private static void CopyFields(object source, object target, Type type, Dictionary<object, object> map, int depth)
		{
			for (Type t = type; t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Component).Assembly;
				foreach (FieldInfo f in t.GetFields(AllInstance))
				{
					if (f.IsNotSerialized || f.IsInitOnly)
					{
						continue;
					}
					if (!engineType && ((!f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) || !IsSerializable(f.FieldType)))
					{
						continue;
					}
					f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
				}
			}
		}

		private static bool IsSerializable(Type type)
		{
			// Nested containers such as int[][] or List<int[]>, and multidimensional arrays such
			// as int[,], pass this check and are copied, unlike Unity, which does not serialize
			// these multilevel types.
			if (type.IsArray)
			{
				return IsSerializable(type.GetElementType());
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				return IsSerializable(type.GetGenericArguments()[0]);
			}
			return type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)
				|| (type.Namespace == "UnityEngine" && type.IsValueType) || (type.IsSerializable && !typeof(Delegate).IsAssignableFrom(type) && !type.IsGenericType);
		}

		private static object CopyValue(object value, Dictionary<object, object> map, int depth)
		{
			object mapped;
			if (value == null || value is string || value.GetType().IsValueType)
			{
				return value;
			}
			if (map.TryGetValue(value, out mapped))
			{
				return mapped;
			}
			if (value is Object || depth > 7)
			{
				return value;
			}
			Array array = value as Array;
			if (array != null)
			{
				Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++)
				{
					copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				}
				return copy;
			}
			IList list = value as IList;
			if (list != null && value.GetType().IsGenericType)
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map, depth + 1));
				}
				return copy;
			}
			if (value.GetType().IsSerializable && !(value is Delegate) && !(value is IDictionary))
			{
				object copy = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
				ConstructorInfo constructor = value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
				if (constructor != null)
				{
					constructor.Invoke(copy, null);
				}
				CopyFields(value, copy, value.GetType(), map, depth + 1);
				return copy;
			}
			return value;
		}

		// ---- scenes ----

		internal static int loadedLevel = -1;
		internal static string loadedLevelName = string.Empty;

		internal static int SceneCount
		{
			get { return scenes.Count; }
		}

		internal static AsyncOperation RequestLoad(int index, string name, bool additive)
		{
			AsyncOperation operation = new AsyncOperation();
			foreach (Scene scene in scenes.Values)
			{
				if ((name == null && scene.index == index) || scene.name == name)
				{
					loads.Add(new PendingLoad { scene = scene, additive = additive, operation = operation });
					return operation;
				}
			}
			Debug.LogError("Level '" + (name ?? index.ToString()) + "' couldn't be loaded because it has not been added to the build settings.");
			return operation;
		}

		private static void PerformLoad(PendingLoad load)
		{
			if (!load.additive)
			{
				foreach (GameObject go in SceneObjects())
				{
					if (!go.destroyed && go.transform.parent == null && !IsKept(go))
					{
						DestroyNow(go);
					}
				}
				loadedLevel = load.scene.index;
				loadedLevelName = load.scene.name;
			}
			building++;
			try
			{
				load.scene.build();
			}
			finally
			{
				building--;
			}
			AwakePending();
			if (!load.additive)
			{
				SendToAll("OnLevelWasLoaded", load.scene.index);
			}
			load.operation.isDone = true;
		}

		private static bool IsKept(GameObject go)
		{
			for (Transform t = go.transform; t != null; t = t.parent)
			{
				if (t.gameObject.keepOnLoad)
				{
					return true;
				}
			}
			return false;
		}

		internal static void Quit()
		{
			SendToAll("OnApplicationQuit", null);
		}
	}
}
