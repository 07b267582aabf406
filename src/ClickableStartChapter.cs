using UnityEngine;

/// <summary>
/// The start (and restart) button of a chapter card. Selecting it clears the saved progress,
/// saves the chapter, its level and its time, and loads the game root scene on its own.
/// </summary>
public class ClickableStartChapter : ClickableObject
{
	public string levelName;
	public WarpController.GameTime gameTime;
	public int chapterNumber;

	public override bool Select()
	{
		base.Select();

		// Clearing progress unlocks chapters again, which would rebuild the cards (and destroy this
		// button) while the chapter loads.
		ChapterSelector selector = GetComponentInParent<ChapterSelector>();
		if (selector)
		{
			selector.IsLoadingChapter = true;
		}

		PersistentData.ResetGame();

		PersistentData.SetInt(PersistentData.CURRENT_CHAPTER, chapterNumber);
		PersistentData.SetString(PersistentData.CURRENT_LEVEL, levelName);
		PersistentData.SetInt(PersistentData.GAME_TIME, (int)gameTime);
		// Keeps the title's continue button (MenuContinueButtonScript) from now on.
		PersistentData.SetInt("gameStarted", 1);
		PersistentData.Save();

		ClickableContinueGame.LoadGame();
		return true;
	}
}
