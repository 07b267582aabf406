/// <summary>
/// Keeps the unlock progress in the Steam cloud: one file per episode with its highest unlocked (global)
/// chapter, and one file per bought episode. A stored chapter never goes down.
/// </summary>
public static class SteamCloudController
{
	/// <summary>
	/// Stores the chapter when it is above the stored one. With sync, a higher chapter stored in the cloud
	/// (from another machine) is brought back into this machine's save.
	/// </summary>
	public static void UnlockChapter(Episode episode, int chapter, bool sync)
	{
		string file = ChaptersFile(episode);
		int stored;
		int.TryParse(SteamClient.FileRead(file), out stored);

		if (chapter > stored)
		{
			SteamClient.FileWrite(file, chapter.ToString());
		}
		else if (sync && stored > chapter)
		{
			// Game tells this method sync = false, so this does not come back here.
			Game.UnlockChapter(stored);
		}
	}

	public static void UnlockEpisode(Episode episode)
	{
		SteamClient.FileWrite("unlocked_ep" + (int)episode, "1");
	}

	private static string ChaptersFile(Episode episode)
	{
		return "chapters_ep" + (int)episode;
	}
}
