// Stand-in for the Unity engine: QualitySettings, the current quality level (settable, no effect on drawing).
namespace UnityEngine
{
	public static class QualitySettings
	{
		// Unity's stock six levels run 0 (Fastest) to 5 (Fantastic). The top one keeps lights on (LightQualitySettingsSwitch turns
		// them off at 0) and lets QualityLevelObject arrays shorter than six fall back to their defaultActivated.
		private static int level = 5;

		public static int GetQualityLevel()
		{
			return level;
		}

		public static void SetQualityLevel(int index)
		{
			level = index;
		}
	}
}
