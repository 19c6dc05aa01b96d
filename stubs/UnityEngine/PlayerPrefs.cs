// Stand-in for the Unity engine: PlayerPrefs, kept in memory and saved to a file in Application.persistentDataPath.
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> values;

		private static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
		}

		private static Dictionary<string, string> Values
		{
			get
			{
				if (values == null)
				{
					values = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int split = line.IndexOf('\t');
							values[System.Uri.UnescapeDataString(line.Substring(0, split))] = System.Uri.UnescapeDataString(line.Substring(split + 1));
						}
					}
				}
				return values;
			}
		}

		public static bool HasKey(string key)
		{
			return Values.ContainsKey(key);
		}

		/// <summary>
		/// Each set or delete rewrites the file; Unity waits for Save or quit.
		/// </summary>
		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		/// <summary>
		/// A string of digits also reads as an int here; Unity keeps types apart.
		/// </summary>
		public static int GetInt(string key)
		{
			int value;
			return Values.ContainsKey(key) && int.TryParse(Values[key], out value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			Values[key] = value.ToString();
			Save();
		}

		public static string GetString(string key)
		{
			return Values.ContainsKey(key) ? Values[key] : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			Save();
		}

		public static void Save()
		{
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in Values)
			{
				lines.Add(System.Uri.EscapeDataString(pair.Key) + "\t" + System.Uri.EscapeDataString(pair.Value));
			}
			File.WriteAllLines(FilePath, lines);
		}
	}
}
