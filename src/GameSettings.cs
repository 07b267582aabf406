using System;
using UnityEngine;

/// <summary>
/// Settings read from the "settings" text file in Resources, one key=value a line (lines starting
/// with '#' are notes). An environment variable named as the key in upper case overrides the file.
/// A missing key reads as an empty string: nothing falls back to an address written in the code.
/// </summary>
public static class GameSettings
{
	public static readonly string NEWS_URL = "news_url";
	public static readonly string LOGIN_URL = "login_url";

	public static string Get(string key)
	{
		string value = Environment.GetEnvironmentVariable(key.ToUpper());
		if (!string.IsNullOrEmpty(value))
		{
			return value;
		}

		TextAsset file = Resources.Load("settings") as TextAsset;
		if (file != null)
		{
			foreach (string line in file.text.Split('\n'))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && !line.StartsWith("#") && line.Substring(0, eq).Trim() == key)
				{
					return line.Substring(eq + 1).Trim();
				}
			}
		}

		Debug.LogError("Error: Missing setting \"" + key + "\". (GameSettings)");
		return string.Empty;
	}
}
