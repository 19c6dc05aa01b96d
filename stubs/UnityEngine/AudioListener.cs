// Stand-in for the Unity engine: AudioListener, with the global volume and pause.
namespace UnityEngine
{
	public class AudioListener : Behaviour
	{
		private static float listenerVolume = 1.0f;
		private static bool listenerPause;

		public static float volume
		{
			get { return listenerVolume; }
			set { listenerVolume = value; }
		}

		public static bool pause
		{
			get { return listenerPause; }
			set { listenerPause = value; }
		}
	}
}
