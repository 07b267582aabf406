using System;
using System.Globalization;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in and the game keep static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh save folder and empty PlayerPrefs, the game's static state as at a first start,
/// and the scenes of the example registered (Scenes.Start loads the boot scene).
/// </summary>
public abstract class GameTest : IDisposable
{
	protected readonly string dataFolder;

	protected GameTest()
	{
		// The scripts read numbers in the current culture; the test data writes them with a dot.
		CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataFolder);
		Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dataFolder);
		PlayerPrefs.DeleteAll();
		Game.episodes[Episode.EPISODE_TWO].unlocked = false;
		Game.SetSelectedLanguage(GameLanguage.ENGLISH);
		PlayerPrefs.DeleteAll();
		ClickableObject.ResetObjectList();
		AnalyticsService.Received.Clear();
		OneSignal.Calls.Clear();
		OneSignal.Tags.Clear();
		Host.Reset();
	}

	public virtual void Dispose()
	{
		Host.Reset();
		try { Directory.Delete(dataFolder, true); } catch (IOException) { }
	}

	/// <summary>
	/// Starts the game as the player does, with English chosen before (or not, for a first start).
	/// </summary>
	protected void StartGame(bool languageChosen = true)
	{
		if (languageChosen)
		{
			PlayerPrefs.SetString(PersistentData.LANGUAGE, "ENGLISH");
		}
		Scenes.Start();
		Host.RunFor(1.5f);
	}

	/// <summary>
	/// Starts chapter one's game root straight away, as the chapters screen's start button leaves it.
	/// </summary>
	protected void StartLevel(string level = "level_01")
	{
		PlayerPrefs.SetString(PersistentData.LANGUAGE, "ENGLISH");
		PlayerPrefs.SetString(PersistentData.CURRENT_LEVEL, level);
		PlayerPrefs.SetInt(PersistentData.CURRENT_CHAPTER, 1);
		Scenes.Start();
		UnityEngine.SceneManagement.SceneManager.LoadScene(Game.GAME_ROOT_SCENE_NAME);
		Host.RunFor(2f);
	}

	protected static string CurrentScreen()
	{
		return Camera.main.GetComponent<MenuLevelManager>().GetCurLevel();
	}

	protected static string Text(string path)
	{
		return GameObject.Find(path).GetComponent<TextMesh>().text;
	}
}
