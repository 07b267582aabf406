// Stands in for the iCloud key-value store, which can't be had here. Each value set is written at once, with
// the others, to a file of "key=value" lines: $ICLOUD_STANDIN_FILE, else icloud_kvs.txt under
// Application.persistentDataPath; Synchronize() writes it too and prints it. The file is read on first use
// (and again if that path changes).
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class iCloudKeyValueStore
{
	private static Dictionary<string, string> values = null;
	private static string loadedFrom = null;

	public static string FilePath
	{
		get
		{
			string file = Environment.GetEnvironmentVariable("ICLOUD_STANDIN_FILE");
			return string.IsNullOrEmpty(file) ? Path.Combine(Application.persistentDataPath, "icloud_kvs.txt") : file;
		}
	}

	private static Dictionary<string, string> Values
	{
		get
		{
			string path = FilePath;
			if (values == null || loadedFrom != path)
			{
				values = new Dictionary<string, string>();
				loadedFrom = path;
				if (File.Exists(path))
				{
					foreach (string line in File.ReadAllLines(path))
					{
						int eq = line.IndexOf('=');
						if (eq > 0)
						{
							values[line.Substring(0, eq)] = line.Substring(eq + 1);
						}
					}
				}
			}
			return values;
		}
	}

	/// <summary>
	/// 0 when the key is missing.
	/// </summary>
	public static int GetInt(string key)
	{
		string text;
		int value;
		return Values.TryGetValue(key, out text) && int.TryParse(text, out value) ? value : 0;
	}

	public static void SetInt(string key, int value)
	{
		Values[key] = value.ToString();
		Write();
	}

	public static void Synchronize()
	{
		Console.WriteLine("[icloud] synchronized: " + string.Join(", ", Write()));
	}

	private static List<string> Write()
	{
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, string> pair in Values)
		{
			lines.Add(pair.Key + "=" + pair.Value);
		}
		Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(loadedFrom)));
		File.WriteAllLines(loadedFrom, lines);
		return lines;
	}
}
