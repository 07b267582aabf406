// Stands in for the Steam client (achievements and cloud storage), which can't be had here.
// Everything lives in one folder: $STEAM_STANDIN_DIR, else "steam" under Application.persistentDataPath.
// Achievements: achievements.txt, one name a line, each once. Cloud storage: one file per name in cloud/.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class SteamClient
{
	public static string Folder
	{
		get
		{
			string dir = Environment.GetEnvironmentVariable("STEAM_STANDIN_DIR");
			return string.IsNullOrEmpty(dir) ? Path.Combine(Application.persistentDataPath, "steam") : dir;
		}
	}

	private static string AchievementsFile
	{
		get { return Path.Combine(Folder, "achievements.txt"); }
	}

	public static List<string> Achievements
	{
		get { return File.Exists(AchievementsFile) ? new List<string>(File.ReadAllLines(AchievementsFile)) : new List<string>(); }
	}

	/// <summary>
	/// Unlocks the achievement; false when it was already unlocked.
	/// </summary>
	public static bool SetAchievement(string name)
	{
		if (Achievements.Contains(name))
		{
			return false;
		}
		Directory.CreateDirectory(Folder);
		File.AppendAllText(AchievementsFile, name + "\n");
		Console.WriteLine("[steam] achievement unlocked: " + name);
		return true;
	}

	public static void FileWrite(string name, string text)
	{
		string path = Path.Combine(Folder, "cloud", name);
		Directory.CreateDirectory(Path.GetDirectoryName(path));
		File.WriteAllText(path, text);
		Console.WriteLine("[steam] cloud " + name + " = " + text);
	}

	/// <summary>
	/// The text of the cloud file, or null when there is none.
	/// </summary>
	public static string FileRead(string name)
	{
		string path = Path.Combine(Folder, "cloud", name);
		return File.Exists(path) ? File.ReadAllText(path) : null;
	}
}
