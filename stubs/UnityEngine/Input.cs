// Stand-in for the Unity engine: Input, holding what a caller sets as the device would (keys, axes, mouse, touches).
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None,
		Escape,
		T
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public Vector2 deltaPosition;
		public float deltaTime;
		public int tapCount;
		public TouchPhase phase;
	}

	public static class Input
	{
		private static HashSet<KeyCode> held = new HashSet<KeyCode>();
		private static HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		private static HashSet<KeyCode> released = new HashSet<KeyCode>();
		private static Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition;
		public static bool mousePresent = true;
		public static Touch[] touches = new Touch[0];

		public static int touchCount
		{
			get { return touches.Length; }
		}

		// Presses or releases a key; GetKeyDown and GetKeyUp report it until the end of the next frame.
		public static void SetKey(KeyCode key, bool down)
		{
			if (down && held.Add(key))
			{
				pressed.Add(key);
			}
			else if (!down && held.Remove(key))
			{
				released.Add(key);
			}
		}

		public static void SetAxis(string axisName, float value)
		{
			axes[axisName] = value;
		}

		public static bool GetKey(KeyCode key)
		{
			return held.Contains(key);
		}

		public static bool GetKeyDown(KeyCode key)
		{
			return pressed.Contains(key);
		}

		public static bool GetKeyUp(KeyCode key)
		{
			return released.Contains(key);
		}

		public static float GetAxis(string axisName)
		{
			return GetAxisRaw(axisName);
		}

		public static float GetAxisRaw(string axisName)
		{
			float value;
			return axes.TryGetValue(axisName, out value) ? value : 0.0f;
		}

		internal static void EndFrame()
		{
			pressed.Clear();
			released.Clear();
		}
	}
}
