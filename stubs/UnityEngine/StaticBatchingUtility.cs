// Stand-in for the Unity engine: StaticBatchingUtility (batches nothing).
namespace UnityEngine
{
	public static class StaticBatchingUtility
	{
		public static void Combine(GameObject staticBatchRoot)
		{
		}
	}
}
