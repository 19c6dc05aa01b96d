// Stand-in for the Unity engine: Time, advanced by the stand-in's frame loop.
namespace UnityEngine
{
	public static class Time
	{
		private static float frameDeltaTime;
		private static bool inFixedStep;

		/// <summary>
		/// Inside a fixed step this still gives the frame time, whereas Unity returns fixedTime
		/// there.
		/// </summary>
		public static float time { get; private set; }
		public static float fixedTime { get; private set; }
		public static float realtimeSinceStartup { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1.0f;
		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime
		{
			get { return inFixedStep ? fixedDeltaTime : frameDeltaTime; }
		}

		public static float smoothDeltaTime
		{
			get { return frameDeltaTime; }
		}

		internal static void Advance(float frameSeconds)
		{
			frameCount++;
			realtimeSinceStartup += frameSeconds;
			frameDeltaTime = frameSeconds * timeScale;
			time += frameDeltaTime;
		}

		internal static void StepFixed()
		{
			fixedTime += fixedDeltaTime;
			inFixedStep = true;
		}

		internal static void EndFixed()
		{
			inFixedStep = false;
		}
	}
}
