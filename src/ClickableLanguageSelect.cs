using UnityEngine;

/// <summary>
/// A button of the language screen: selecting it chooses its language and opens the screen that
/// MenuLevelManager opens at start once a language is chosen.
/// </summary>
public class ClickableLanguageSelect : ClickableObject
{
	public GameLanguage language;

	public override bool Select()
	{
		base.Select();

		Game.SetSelectedLanguage(language);

		MenuLevelManager manager = Camera.main.GetComponent<MenuLevelManager>();
		if (!manager)
		{
			Debug.LogError("Error: Missing MenuLevelManager. (" + GetType() + ")");
			return true;
		}

		if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.PC)
		{
			manager.LoadNewLevel(Game.PC_TITLE_SCENE);
		}
		else if (Game.CHAPTER_SELECTION_TYPE == ChapterSelectionType.TV)
		{
			manager.LoadNewLevel("tv_title");
		}
		else
		{
			manager.LoadNewLevel("headphone");
		}

		return true;
	}
}
