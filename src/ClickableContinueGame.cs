using UnityEngine;

/// <summary>
/// A continue button (the title's, a chapter card's, a PC chapter button's): selecting it loads the
/// game root on its own, which goes on where the game was left.
/// </summary>
public class ClickableContinueGame : ClickableGenericButton
{
	public override bool Select()
	{
		base.Select();
		LoadGame();
		return true;
	}

	/// <summary>
	/// Loads the game root on its own, which starts from the saved chapter, level and time.
	/// </summary>
	public static void LoadGame()
	{
		MenuLevelManager manager = Camera.main.GetComponent<MenuLevelManager>();
		if (manager)
		{
			manager.LoadNewLevel(Game.GAME_ROOT_SCENE_NAME, false);
		}
		else
		{
			Debug.LogError("Error: Missing MenuLevelManager. (" + typeof(ClickableContinueGame) + ")");
		}
	}
}
