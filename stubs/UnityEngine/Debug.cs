// Stand-in for the Unity engine: Debug, whose messages go to the stand-in's log.
using UnityStandIn;

namespace UnityEngine
{
	public static class Debug
	{
		/// <summary>
		/// Always false here, unlike Unity, where development builds and the Editor give true.
		/// </summary>
		public static bool isDebugBuild
		{
			get { return false; }
		}

		private static void Write(string kind, object message)
		{
			string line = kind + ": " + message;
			Engine.Log.Add(line);
			if (Engine.EchoLog)
			{
				System.Console.WriteLine(line);
			}
		}

		public static void Log(object message)
		{
			Write("Log", message);
		}

		public static void LogWarning(object message)
		{
			Write("Warning", message);
		}

		public static void LogWarning(object message, Object context)
		{
			Write("Warning", message);
		}

		public static void LogError(object message)
		{
			Write("Error", message);
		}

		public static void LogError(object message, Object context)
		{
			Write("Error", message);
		}
	}
}
