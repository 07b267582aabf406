// Stand-in for the Unity engine's PlayerPrefs: a key/value store of ints, floats and strings held in memory. It is
// read on first use from <Application.persistentDataPath>/PlayerPrefs.txt and Save() writes it back there, one line per
// key: "<key>\t<i|f|s>\t<value>" with backslash, tab and line breaks escaped.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		static Dictionary<string, KeyValuePair<char, string>> store;
		static string loadedFrom;

		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		// Loads on first use, and again if the save folder changed (tests point UNITY_STANDIN_DATA elsewhere).
		static Dictionary<string, KeyValuePair<char, string>> Store
		{
			get
			{
				string path = FilePath;
				if (store != null && loadedFrom == path) return store;
				store = new Dictionary<string, KeyValuePair<char, string>>();
				loadedFrom = path;
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
					{
						string[] parts = line.Split('\t');
						if (parts.Length == 3 && parts[1].Length == 1) store[Unescape(parts[0])] = new KeyValuePair<char, string>(parts[1][0], Unescape(parts[2]));
					}
				}
				return store;
			}
		}

		public static void SetInt(string key, int value) { Store[key] = new KeyValuePair<char, string>('i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string key, float value) { Store[key] = new KeyValuePair<char, string>('f', value.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string key, string value) { Store[key] = new KeyValuePair<char, string>('s', value ?? string.Empty); }

		// A key stored with another type reads as the default, as in the engine.
		public static int GetInt(string key, int defaultValue = 0)
		{
			return Store.TryGetValue(key, out var v) && v.Key == 'i' && int.TryParse(v.Value, NumberStyles.Integer, CultureInfo.InvariantCulture, out int r) ? r : defaultValue;
		}

		public static float GetFloat(string key, float defaultValue = 0f)
		{
			return Store.TryGetValue(key, out var v) && v.Key == 'f' && float.TryParse(v.Value, NumberStyles.Float, CultureInfo.InvariantCulture, out float r) ? r : defaultValue;
		}

		public static string GetString(string key, string defaultValue = "")
		{
			return Store.TryGetValue(key, out var v) && v.Key == 's' ? v.Value : defaultValue;
		}

		public static bool HasKey(string key) { return Store.ContainsKey(key); }
		public static void DeleteKey(string key) { Store.Remove(key); }
		public static void DeleteAll() { Store.Clear(); }

		public static void Save()
		{
			string path = FilePath;
			var data = Store;
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			StringBuilder sb = new StringBuilder();
			foreach (var kv in data) sb.Append(Escape(kv.Key)).Append('\t').Append(kv.Value.Key).Append('\t').Append(Escape(kv.Value.Value)).Append('\n');
			File.WriteAllText(path, sb.ToString(), new UTF8Encoding(false));
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

		static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder(s.Length);
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				if (c != '\\' || i + 1 >= s.Length) { sb.Append(c); continue; }
				char n = s[++i];
				sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
			}
			return sb.ToString();
		}
	}
}
