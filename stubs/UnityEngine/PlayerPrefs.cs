// Stand-in for Unity's PlayerPrefs: kept in memory, and written on Save to the file the host names (Host.PrefsFile).
// Part of the engine stand-in; Unity is not rebuilt.
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, string> values = new Dictionary<string, string>();
		internal static string file;

		public static int GetInt(string key, int defaultValue = 0)
		{
			string v;
			// Keys keep no type here: GetInt parses a SetFloat value and throws on a fraction;
			// Unity returns the default for a key of the other type.
			return values.TryGetValue(key, out v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			string v;
			return values.TryGetValue(key, out v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;
		}

		public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }

		public static void Save()
		{
			if (file == null) return;
			List<string> lines = new List<string>();
			foreach (KeyValuePair<string, string> pair in values) lines.Add(pair.Key + "=" + pair.Value);
			File.WriteAllLines(file, lines);
		}

		internal static void Load(string path)
		{
			file = path;
			values.Clear();
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.LastIndexOf('=');
				if (eq > 0) values[line.Substring(0, eq)] = line.Substring(eq + 1);
			}
		}
	}
}
