// Stand-in for the Unity engine: LayerMask, with the layer names of the project's settings.
using UnityStandIn;

namespace UnityEngine
{
	public struct LayerMask
	{
		public int value;

		public static implicit operator int(LayerMask mask)
		{
			return mask.value;
		}

		public static implicit operator LayerMask(int value)
		{
			LayerMask mask = new LayerMask();
			mask.value = value;
			return mask;
		}

		public static int NameToLayer(string layerName)
		{
			return System.Array.IndexOf(Engine.Layers, layerName);
		}
	}
}
