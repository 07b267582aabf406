using System.Collections.Generic;
using ArabicSupport;
using UnityEngine;

/// <summary>
/// The chapter list of the PC chapters screen: one ChapterSelectorButtonPC for each unlocked chapter
/// (episode two's only while that episode is unlocked), then the credits entry. Clicking a chapter
/// shows its line, circle and buttons and hides those of the one shown before; the credits entry
/// opens the credits screen.
/// </summary>
public class ChapterSelectorPC : MonoBehaviour
{
    private const string CREDITS_SCENE = "credits";

    public GameObject chapterButtonPrefab;
    // where one button sits below the one before
    public Vector3 spacing;

    private ChapterSelectorButtonPC shownButton;

    private void Start()
    {
        // Each line is title;image;level;past-or-present;description, line j for chapter j + 1.
        // English when the language has none.
        TextAsset chaptersText = CommentsParser.LoadLocalized("chapters");
        if (chaptersText == null)
        {
            Debug.LogError("Error: Unable to locate the chapters file. (" + GetType() + ")");
            return;
        }
        string[] text = chaptersText.text.Split('\n');

        foreach (KeyValuePair<Episode, Game.EpisodeInfo> episode in Game.episodes)
        {
            if (!Game.IsEpisodeUnlocked(episode.Key))
            {
                continue;
            }

            int lastChapter = Mathf.Min(Mathf.Min(Game.GetUnlockedChapters(episode.Key), episode.Value.prevChapters + episode.Value.chapters), text.Length);
            for (int j = episode.Value.prevChapters; j < lastChapter; j++)
            {
                string[] chapterInfo = text[j].Trim().Split(';');
                if (chapterInfo.Length < 4)
                {
                    continue;
                }

                ChapterSelectorButtonPC button = AddButton("chapter_" + (j + 1));
                button.ChapterIndex = j;
                // Farsi is passed through ArabicFixer, as on the chapter cards.
                button.ChapterTitle = (Game.GetSelectedLanguage() == GameLanguage.FARSI) ? ArabicFixer.Fix(chapterInfo[0], false, false) : chapterInfo[0];
                button.LevelName = chapterInfo[2];
                button.GameTime = (chapterInfo[3] == "past") ? WarpController.GameTime.PAST : WarpController.GameTime.PRESENT;

                if (j + 1 == Game.CurrentChapter)
                {
                    button.SetAsCurrentChapter();
                }
            }
        }

        ChapterSelectorButtonPC credits = AddButton("chapter_credits");
        credits.IsCredits = true;
        credits.ChapterTitle = CommentsParser.GetStaticText("credits");
    }

    private ChapterSelectorButtonPC AddButton(string buttonName)
    {
        GameObject go = Instantiate(chapterButtonPrefab);
        go.name = buttonName;
        int index = transform.childCount;
        go.transform.parent = transform;
        go.transform.localPosition = chapterButtonPrefab.transform.localPosition + spacing * index;

        ChapterSelectorButtonPC button = go.GetComponent<ChapterSelectorButtonPC>();
        button.onClicked = OnChapterClicked;
        return button;
    }

    private void OnChapterClicked(ChapterSelectorButtonPC button)
    {
        if (button.IsCredits)
        {
            Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel(CREDITS_SCENE);
            return;
        }

        if (button == shownButton)
        {
            return;
        }

        if (shownButton)
        {
            shownButton.HideLineAndCircle();
            shownButton.DeactivateButtons();
        }

        shownButton = button;
        button.ShowLineAndCircle();
        button.ActivateButtons();
    }
}
