// Stand-in for the Unity engine: Shader, with the property ids and the global values scripts set.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Shader : Object
	{
		private static Dictionary<string, int> ids = new Dictionary<string, int>();
		private static Dictionary<int, Color> globalColors = new Dictionary<int, Color>();
		private static Dictionary<int, float> globalFloats = new Dictionary<int, float>();

		public static int PropertyToID(string name)
		{
			int id;
			if (!ids.TryGetValue(name, out id))
			{
				id = ids.Count + 1;
				ids.Add(name, id);
			}
			return id;
		}

		public static void SetGlobalColor(int nameID, Color color)
		{
			globalColors[nameID] = color;
		}

		public static Color GetGlobalColor(int nameID)
		{
			Color color;
			return globalColors.TryGetValue(nameID, out color) ? color : new Color(0.0f, 0.0f, 0.0f, 0.0f);
		}

		public static void SetGlobalFloat(int nameID, float value)
		{
			globalFloats[nameID] = value;
		}

		public static float GetGlobalFloat(int nameID)
		{
			float value;
			return globalFloats.TryGetValue(nameID, out value) ? value : 0.0f;
		}

		/// <summary>
		/// Does nothing here, whereas Unity fully loads all shaders so that they cause no hitch
		/// when first used.
		/// </summary>
		public static void WarmupAllShaders()
		{
		}
	}
}
