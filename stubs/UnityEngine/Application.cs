// Stand-in for the Unity engine: Application, the player's settings and its scene loading.
using System;
using System.Collections.Generic;
using System.IO;
using UnityStandIn;

namespace UnityEngine
{
	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaCarrierDataNetwork,
		ReachableViaLocalAreaNetwork
	}

	public enum ThreadPriority
	{
		Low,
		BelowNormal,
		Normal,
		High
	}

	public static class Application
	{
		/// <summary>
		/// These are plain fields that any code can set; in Unity, platform and
		/// internetReachability are read-only reports from the device running the game.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.Android;
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static ThreadPriority backgroundLoadingPriority = ThreadPriority.BelowNormal;
		// Every address the game asked the device to open.
		public static List<string> OpenedURLs = new List<string>();
		public static bool QuitRequested;

		public static bool isEditor
		{
			get { return false; }
		}

		public static bool isPlaying
		{
			get { return true; }
		}

		// The folder of the game's saves: the PERSISTENT_DATA_PATH environment variable, else a folder under the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-stand-in");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static int levelCount
		{
			get { return Engine.SceneCount; }
		}

		public static int loadedLevel
		{
			get { return Engine.loadedLevel; }
		}

		public static string loadedLevelName
		{
			get { return Engine.loadedLevelName; }
		}

		public static void LoadLevel(int index)
		{
			Engine.RequestLoad(index, null, false);
		}

		public static void LoadLevel(string name)
		{
			Engine.RequestLoad(-1, name, false);
		}

		public static AsyncOperation LoadLevelAdditiveAsync(int index)
		{
			return Engine.RequestLoad(index, null, true);
		}

		public static void OpenURL(string url)
		{
			OpenedURLs.Add(url);
		}

		public static void Quit()
		{
			if (!QuitRequested)
			{
				QuitRequested = true;
				Engine.Quit();
			}
		}
	}
}
