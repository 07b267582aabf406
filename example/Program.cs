// The start: does the host's part that Unity would do. It loads the boot scene (built in code, see Scenes.cs),
// runs frames and prints the screen that opens and its texts. Each argument is then done in turn, and what
// changed is printed:
//   click:<object>   clicks the object of that name      key:<KeyCode>   presses that key (e.g. key:Escape)
//   frames:<n>       runs n more frames                  anything else   runs as a game script, e.g. "unlock=3"
// It starts on the splash, as the game does. A script that unlocks an episode (unlockepisode, fullgameunlockepisode)
// is not run: an episode is unlocked by its purchase. Once the game quits (Application.Quit) the run ends.
// Saved games (PlayerPrefs) live in $UNITY_STANDIN_DATA, else ./savedata, so a second run goes on from the first.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
	public static int Main(string[] args)
	{
		Scenes.Start(Scenes.SPLASH);
		Run();
		List<string> shown = Print(new List<string>());
		for (int i = 0; i < 20 && SceneManager.GetSceneByName(Scenes.SPLASH).isLoaded; i++)
		{
			Run();
			shown = Print(shown);
		}

		foreach (string arg in args)
		{
			if (Host.QuitRequested)
			{
				break;
			}
			Console.WriteLine("> " + arg);
			if (arg.StartsWith("click:"))
			{
				Scenes.Click(arg.Substring("click:".Length));
			}
			else if (arg.StartsWith("key:"))
			{
				Scenes.Key((KeyCode)Enum.Parse(typeof(KeyCode), arg.Substring("key:".Length)));
			}
			else if (arg.StartsWith("frames:"))
			{
				Host.Frames(int.Parse(arg.Substring("frames:".Length)));
			}
			else if (arg.ToLower().Contains("unlockepisode"))
			{
				Console.WriteLine("not run: an episode is unlocked by its purchase only");
			}
			else
			{
				ClickableObject.ExecuteCommands(arg);
			}
			Run();
			shown = Print(shown);
		}

		PlayerPrefs.Save();
		return 0;
	}

	/// <summary>
	/// Runs 1.5 s of frames, at a pace that lets a web request (the news) come back in between.
	/// </summary>
	private static void Run()
	{
		for (int i = 0; i < 90; i++)
		{
			Host.Frame();
			System.Threading.Thread.Sleep(5);
		}
	}

	/// <summary>
	/// Prints the lines of the screen description that were not on show before.
	/// </summary>
	private static List<string> Print(List<string> before)
	{
		List<string> now = Scenes.Describe();
		foreach (string line in now)
		{
			if (!before.Contains(line))
			{
				Console.WriteLine(line);
			}
		}
		return now;
	}
}
