// Stand-in for the Unity engine: TrailRenderer, which holds how long its trail lasts and draws nothing.
namespace UnityEngine
{
	public class TrailRenderer : Renderer
	{
		public float time = 5.0f;
	}
}
