// Stand-in for the Unity engine: Renderer, which holds its visibility, material and bounds and draws nothing.
using System;

namespace UnityEngine
{
	public class Renderer : Component
	{
		private bool isEnabled = true;
		private Material shared;
		private bool hasBounds;
		private Vector3 boundsOffset;
		private Vector3 boundsSize;
		[NonSerialized] private bool materialIsInstance;

		public bool enabled
		{
			get { return isEnabled; }
			set { isEnabled = value; }
		}

		internal override bool IsEnabled
		{
			get { return isEnabled; }
		}

		public Material sharedMaterial
		{
			get { return shared; }
			set
			{
				shared = value;
				materialIsInstance = false;
			}
		}

		// As Unity's: the first read swaps the shared material for a copy owned by this renderer.
		public Material material
		{
			get
			{
				if (!materialIsInstance && shared != null)
				{
					Material copy = new Material(shared);
					copy.name = shared.name + " (Instance)";
					shared = copy;
					materialIsInstance = true;
				}
				return shared;
			}
			set
			{
				shared = value;
				materialIsInstance = true;
			}
		}

		// The world box. Once set, it keeps its offset from the transform's position, so it follows the object.
		public Bounds bounds
		{
			get
			{
				if (!hasBounds)
				{
					return new Bounds(transform.position, Vector3.zero);
				}
				return new Bounds(transform.position + boundsOffset, boundsSize);
			}
			set
			{
				hasBounds = true;
				boundsOffset = value.center - transform.position;
				boundsSize = value.size;
			}
		}
	}
}
