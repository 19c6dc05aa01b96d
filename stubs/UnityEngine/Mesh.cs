// Stand-in for the Unity engine: Mesh, which holds its vertex channels (copied in and out, as Unity does) and bounds.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] meshVertices = new Vector3[0];
		private int[] meshTriangles = new int[0];
		private Vector2[] meshUv = new Vector2[0];
		private Vector2[] meshUv2 = new Vector2[0];
		private Color[] meshColors = new Color[0];
		private BoneWeight[] meshBoneWeights = new BoneWeight[0];
		private Matrix4x4[] meshBindposes = new Matrix4x4[0];
		private Bounds meshBounds;

		public Vector3[] vertices
		{
			get { return Copy(meshVertices); }
			set { meshVertices = Copy(value); }
		}

		public int[] triangles
		{
			get { return Copy(meshTriangles); }
			// Indices go unchecked here; Unity's setter rejects ones past the vertex count.
			set { meshTriangles = Copy(value); }
		}

		public Vector2[] uv
		{
			get { return Copy(meshUv); }
			set { meshUv = Copy(value); }
		}

		public Vector2[] uv2
		{
			get { return Copy(meshUv2); }
			set { meshUv2 = Copy(value); }
		}

		public Color[] colors
		{
			get { return Copy(meshColors); }
			set { meshColors = Copy(value); }
		}

		public BoneWeight[] boneWeights
		{
			get { return Copy(meshBoneWeights); }
			set { meshBoneWeights = Copy(value); }
		}

		public Matrix4x4[] bindposes
		{
			get { return Copy(meshBindposes); }
			set { meshBindposes = Copy(value); }
		}

		public Bounds bounds
		{
			get { return meshBounds; }
			set { meshBounds = value; }
		}

		/// <summary>
		/// Empty; Unity marks the mesh for frequent updates.
		/// </summary>
		public void MarkDynamic()
		{
		}

		/// <summary>
		/// Empty; Unity reorders mesh data for faster drawing.
		/// </summary>
		public void Optimize()
		{
		}

		public void RecalculateBounds()
		{
			if (meshVertices.Length == 0)
			{
				meshBounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 min = meshVertices[0];
			Vector3 max = meshVertices[0];
			for (int i = 1; i < meshVertices.Length; i++)
			{
				min = Vector3.Min(min, meshVertices[i]);
				max = Vector3.Max(max, meshVertices[i]);
			}
			meshBounds = new Bounds((min + max) * 0.5f, max - min);
		}

		private static T[] Copy<T>(T[] source)
		{
			return source == null ? new T[0] : (T[])source.Clone();
		}
	}
}
