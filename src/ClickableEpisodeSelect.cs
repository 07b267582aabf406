using UnityEngine;

/// <summary>
/// The button of an episode card: opens that episode's chapters screen, or its title screen while
/// the episode is locked.
/// </summary>
public class ClickableEpisodeSelect : ClickableObject
{
	public Episode episodeToLoad;

	public override bool Select()
	{
		base.Select();

		MenuLevelManager manager = Camera.main.GetComponent<MenuLevelManager>();
		if (!manager)
		{
			Debug.LogError("Error: Missing MenuLevelManager. (" + GetType() + ")");
			return true;
		}

		Game.EpisodeInfo info = Game.episodes[episodeToLoad];
		manager.LoadNewLevel(Game.IsEpisodeUnlocked(episodeToLoad) ? info.chaptersScene : info.titleScene);

		return true;
	}
}
