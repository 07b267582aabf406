/// <summary>
/// Keeps the unlock progress in the iCloud key-value store: "chapters_ep<N>" holds an episode's highest
/// unlocked (global) chapter and never goes down, "unlocked_ep<N>" is 1 once the episode is bought.
/// </summary>
public class iCloudController
{
	private static iCloudController instance = null;

	public static iCloudController GetInstance()
	{
		if (instance == null)
		{
			instance = new iCloudController();
		}
		return instance;
	}

	/// <summary>
	/// Sets the chapter when it is above the stored one; cloudSync writes the store out at once.
	/// </summary>
	public void UnlockChapter(Episode episode, int chapter, bool cloudSync)
	{
		string key = "chapters_ep" + (int)episode;

		if (chapter > iCloudKeyValueStore.GetInt(key))
		{
			iCloudKeyValueStore.SetInt(key, chapter);
		}

		if (cloudSync)
		{
			iCloudKeyValueStore.Synchronize();
		}
	}

	/// <summary>
	/// A purchase is always written out at once, together with the chapters set so far.
	/// </summary>
	public void UnlockEpisode(Episode episode)
	{
		iCloudKeyValueStore.SetInt("unlocked_ep" + (int)episode, 1);
		iCloudKeyValueStore.Synchronize();
	}
}
