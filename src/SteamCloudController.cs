/// <summary>
/// Keeps the unlock progress in the Steam cloud: one file per episode with its highest unlocked (global)
/// chapter, and one file per bought episode. A stored chapter never goes down.
/// </summary>
public static class SteamCloudController
{
	/// <summary>
	/// Stores the chapter when it is above the stored one. Game always passes sync = false: a higher
	/// chapter stored in the cloud is not brought back into this machine's save.
	/// </summary>
	public static void UnlockChapter(Episode episode, int chapter, bool sync)
	{
		string file = "chapters_ep" + (int)episode;
		int stored;
		int.TryParse(SteamClient.FileRead(file), out stored);

		if (chapter > stored)
		{
			SteamClient.FileWrite(file, chapter.ToString());
		}
	}

	public static void UnlockEpisode(Episode episode)
	{
		SteamClient.FileWrite("unlocked_ep" + (int)episode, "1");
	}
}
