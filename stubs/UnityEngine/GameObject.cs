// Stand-in for the Unity engine: GameObject, the holder of components in the scene hierarchy.
using System;
using System.Collections.Generic;
using UnityStandIn;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool keepOnLoad;
		internal bool asset;
		private bool active = true;
		private Transform cachedTransform;

		/// <summary>
		/// Any string can be assigned here, unlike Unity, where assigning a tag that is not defined
		/// fails with an error.
		/// </summary>
		public string tag = "Untagged";
		/// <summary>
		/// Any integer is accepted here, unlike Unity, which logs an error for a layer outside 0 to
		/// 31.
		/// </summary>
		public int layer;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			cachedTransform = new Transform();
			cachedTransform.owner = this;
			components.Add(cachedTransform);
			Engine.Register(this);
		}

		public GameObject(string name, params Type[] componentTypes) : this(name)
		{
			foreach (Type type in componentTypes)
			{
				AddComponent(type);
			}
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public Transform transform
		{
			get { return cachedTransform; }
		}

		public bool activeSelf
		{
			get { return active; }
		}

		public bool activeInHierarchy
		{
			get { return active && (cachedTransform.parent == null || cachedTransform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			if (active != value)
			{
				active = value;
				Engine.Refresh(this);
			}
		}

		internal void SetActiveQuietly(bool value)
		{
			active = value;
		}

		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type);
			component.owner = this;
			components.Add(component);
			Engine.Refresh(this);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return (T)GetComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component component in components)
			{
				if (!component.destroyed && type.IsInstanceOfType(component))
				{
					return component;
				}
			}
			return null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (!component.destroyed && component is T)
				{
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T[] found = GetComponentsInChildren<T>(false);
			return found.Length > 0 ? found[0] : null;
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			CollectComponents(this, includeInactive, found);
			return found.ToArray();
		}

		private static void CollectComponents<T>(GameObject go, bool includeInactive, List<T> found) where T : Component
		{
			if (!includeInactive && !go.activeInHierarchy)
			{
				return;
			}
			found.AddRange(go.GetComponents<T>());
			foreach (Transform child in go.transform.children.ToArray())
			{
				CollectComponents(child.gameObject, includeInactive, found);
			}
		}

		public void SendMessage(string methodName)
		{
			SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			SendMessage(methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			SendMessage(methodName, null, options);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Engine.Deliver(this, methodName, value);
			Engine.CheckReceiver(received, this, methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			for (Transform t = transform; t != null; t = t.parent)
			{
				received |= Engine.Deliver(t.gameObject, methodName, value);
			}
			Engine.CheckReceiver(received, this, methodName, options);
		}

		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = Broadcast(this, methodName, value);
			Engine.CheckReceiver(received, this, methodName, options);
		}

		private static bool Broadcast(GameObject go, string methodName, object value)
		{
			bool received = Engine.Deliver(go, methodName, value);
			foreach (Transform child in go.transform.children.ToArray())
			{
				received |= Broadcast(child.gameObject, methodName, value);
			}
			return received;
		}

		public static GameObject Find(string name)
		{
			string[] path = name.TrimStart('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.name == path[path.Length - 1] && go.activeInHierarchy && MatchesPath(go.transform, path, name.StartsWith("/")))
				{
					return go;
				}
			}
			return null;
		}

		private static bool MatchesPath(Transform t, string[] path, bool fromRoot)
		{
			for (int i = path.Length - 1; i >= 0; i--)
			{
				if (t == null || t.gameObject.name != path[i])
				{
					return false;
				}
				t = t.parent;
			}
			return !fromRoot || t == null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] found = FindGameObjectsWithTag(tag);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>
		/// A tag that is not defined matches nothing here and gives an empty array, or null through
		/// FindWithTag, unlike Unity, which throws a UnityException for an undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag && go.activeInHierarchy)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
