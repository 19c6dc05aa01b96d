// Stand-in for the Unity engine: LineRenderer, which holds its points, colours and widths and draws nothing.
namespace UnityEngine
{
	public class LineRenderer : Renderer
	{
		public bool useWorldSpace = true;
		private Color colorStart = Color.white;
		private Color colorEnd = Color.white;
		private float widthStart = 1.0f;
		private float widthEnd = 1.0f;
		private Vector3[] positions = new Vector3[0];

		public Color startColor
		{
			get { return colorStart; }
		}

		public Color endColor
		{
			get { return colorEnd; }
		}

		public float startWidth
		{
			get { return widthStart; }
		}

		public float endWidth
		{
			get { return widthEnd; }
		}

		public int positionCount
		{
			get { return positions.Length; }
		}

		public void SetColors(Color start, Color end)
		{
			colorStart = start;
			colorEnd = end;
		}

		public void SetWidth(float start, float end)
		{
			widthStart = start;
			widthEnd = end;
		}

		// New points start at the origin; kept points keep their values.
		public void SetVertexCount(int count)
		{
			System.Array.Resize(ref positions, count < 0 ? 0 : count);
		}

		public void SetPosition(int index, Vector3 position)
		{
			if (index < 0 || index >= positions.Length)
			{
				Debug.LogError("LineRenderer.SetPosition index out of bounds!");
				return;
			}
			positions[index] = position;
		}

		public Vector3 GetPosition(int index)
		{
			return positions[index];
		}
	}
}
