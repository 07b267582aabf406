using System;
using System.Collections.Generic;
using ArabicSupport;
using UnityEngine;

public class ChapterSelector : ClickableObject
{
    private const float SCROLL_ELASTIC_SPEED = 8.0f;
    private const float MAX_SCROLL_VEL = 1.0f;
    private const float VEL_ATTENUATION = 0.92f;
    private const float CONSOLE_VELOCITY_CHANGE = 1.0f;
    private const float MIN_HORIZONTAL_MOVEMENT = 0.5f;
    private const float DESCRIPTION_WIDTH = 36.0f;

    public GameObject chapterPrefab;
    public GameObject chapterEpisodePrefab;
    public GameObject chapterStartButtonPrefab;
    public GameObject chapterRestartButtonPrefab;
    public GameObject chapterContinueButtonPrefab;
    public Episode episode;
    public bool allEpisodes;
    public GameObject consoleConfirmPrefab;

    private int curIdx;
    private int numberOfCards;
    private int numberOfChapters;
    private bool isScrolling;
    private float curPos;
    private float curVel;
    private float oldPos;

    private ConsoleButton buttonToHighlight;
    private List<GameObject> chapters;

    private float SPACING = -4.06f;
    private float CARD_SCALE = 1.0f;
    private List<ConsoleButton>[] consoleButtons = new List<ConsoleButton>[20];

    public bool IsLoadingChapter
    {
        get;
        set;
    }

    protected override void Awake()
    {
        base.Awake();

        IsLoadingChapter = false;
    }

    protected override void OnEnable()
    {
        Game.onUnlockedChaptersChange += Reset;
    }

    // Use this for initialization
    protected override void Start()
    {
        Reset(episode);

        if (ConsoleController.Instance)
        {
            ConsoleController.Instance.OnMenuButtonSelected += OnMenuButtonSelected;
        }
    }

    public void FixedUpdate()
    {
        if (isScrolling)
        {
            // Velocity is smoothed as half the previous value plus half the instantaneous drag
            // speed. Clamping to MAX_SCROLL_VEL keeps a fast flick from skipping more than one
            // card per release.
            curVel = curVel * 0.5f + ((curPos - oldPos) / Time.fixedDeltaTime) * 0.5f;
            oldPos = curPos;
            curVel = Mathf.Clamp(curVel, -MAX_SCROLL_VEL, MAX_SCROLL_VEL);
        }
        else
        {
            // Without dragging, velocity decays by 8% per fixed step, so a flick coasts and then
            // settles.
            curVel *= VEL_ATTENUATION;
        }
    }

    // Update is called once per frame
    protected override void Update()
    {
        // Spacing is recomputed every frame from the camera's visible half-width so cards fit when
        // the aspect ratio changes. It is at least 1.05 half-cards apart so neighbouring cards
        // never overlap, and always negative so higher indexes lie further left of the origin.
        SPACING = Mathf.Min(-CARD_SCALE / 2.0f * 1.05f, -(((Camera.main.orthographicSize * Camera.main.aspect / (transform.localScale.x / 2.0f)) - CARD_SCALE / 2.0f) / 2.0f + CARD_SCALE / 2.0f - (CARD_SCALE / 2.0f) * 0.07f));

        base.Update();

        if (!isScrolling)
        {
            // Positions are negative card indexes: card 0 sits at 0 and card n-1 at -(n-1).
            // Rounding position plus velocity picks the card the scroll will settle on.
            float newPos = Mathf.Clamp(Mathf.Round(curPos + curVel), -(chapters.Count - 1), 0);
            int newIdx = (int)(-newPos);
            // The button highlight only follows touch or mouse scrolling. With console input the
            // highlight already moves through OnMenuButtonSelected.
            if (newIdx != curIdx && ConsoleController.Instance && Game.CurrentUserInteraction != UserInteractionType.CONSOLE)
            {
                // highlight start or continue button for all episodes
                if (consoleButtons.Length > newIdx)
                {
                    // if a chapter card has only 1 button (start button)
                    // highlight it
                    if (consoleButtons[newIdx].Count == 1 && consoleButtons[newIdx][0].gameObject.activeInHierarchy)
                    {
                        ConsoleController.Instance.HighlightMenuButton(consoleButtons[newIdx][0]);
                    }
                    // if a chapter card has 2 buttons (restart and continue, highlight continue)
                    else if (consoleButtons[newIdx].Count > 1 && consoleButtons[newIdx][1].gameObject.activeInHierarchy)
                    {
                        ConsoleController.Instance.HighlightMenuButton(consoleButtons[newIdx][1]);
                    }
                }
            }

            curIdx = newIdx;
            // The eased move toward the rounded index gives the elastic snap once the finger is
            // lifted.
            curPos = iTween.FloatUpdate(curPos, newPos, SCROLL_ELASTIC_SPEED);
        }

        for (int i = 0; i < chapters.Count; i++)
        {
            // Cards destroyed in Reset can still be listed until the list is rebuilt, so null
            // entries are skipped.
            if (chapters[i] == null)
            {
                continue;
            }

            Transform trans = chapters[i].gameObject.transform;
            // Example: with SPACING -4.06 and curPos -2, card 2 sits at x 0 and card 3 at x -4.06.
            trans.localPosition = new Vector3((i + curPos) * SPACING, 0.0f, 0.0f);
        }
    }

    protected void OnDisable()
    {
        Game.onUnlockedChaptersChange -= Reset;
    }

    public override void OnDestroy()
    {
        base.OnDestroy();

        if (ConsoleController.Instance)
        {
            ConsoleController.Instance.OnMenuButtonSelected -= OnMenuButtonSelected;
        }

        chapterPrefab = null;
        // No chapters were built when the chapters file is missing.
        if (chapters != null)
        {
            chapters.Clear();
        }
        chapters = null;
    }

    /// <summary>
    /// Finds the card that holds the newly hovered button. If it is not the centred card, up or
    /// down moves the highlight back onto the centred card, and left or right gives the row a push
    /// toward that card.
    /// </summary>
    protected void OnMenuButtonSelected(ConsoleButton button, ConsoleDirections directionMoved)
    {
        // check in which chapter card Transform the currently hover button is in
        int curButton = -1;
        for (int i = 0; i < numberOfCards; i++)
        {
            foreach (ConsoleButton b in consoleButtons[i])
            {
                if (button == b)
                {
                    curButton = i;
                }
            }
        }

        if (curButton != curIdx && curButton != -1)
        {
            if (directionMoved == ConsoleDirections.DOWN || directionMoved == ConsoleDirections.UP)
            {
                // check which card the thumb needs to scroll to
                List<ConsoleButton> buttons = consoleButtons[curIdx];

                if(buttons.Count == 0)
                {
                    return;
                }
                else if (buttons.Count == 1)
                {
                    ConsoleController.Instance.HighlightMenuButton(buttons[0]);
                }
                else if (buttons.Count == 2)
                {
                    // Two buttons are restart then continue; the name check also handles the
                    // reverse order.
                    int continueButtonIndex = (buttons[0].name == "button_continue") ? 0 : 1;

                    // if this button is active, pick it
                    if (buttons[continueButtonIndex].gameObject.activeInHierarchy)
                    {
                        ConsoleController.Instance.HighlightMenuButton(buttons[continueButtonIndex]);
                    }
                    else
                    {
                        // otherwise highlight the other button
                        ConsoleController.Instance.HighlightMenuButton(buttons[1 - continueButtonIndex]);
                    }
                }
            }
            else if (directionMoved == ConsoleDirections.LEFT)
            {
                // Positive velocity increases curPos and moves one card toward index 0. Right
                // moves toward higher indexes.
                curVel = CONSOLE_VELOCITY_CHANGE;
            }
            else if (directionMoved == ConsoleDirections.RIGHT)
            {
                curVel = -CONSOLE_VELOCITY_CHANGE;
            }
        }
    }

    /// <summary>
    /// Rebuilds the cards when unlocked chapters change or on start. It is skipped while a chapter
    /// is loading so no cards are destroyed mid-load. For a single-episode selector, events for
    /// other episodes are ignored.
    /// </summary>
    public void Reset(Episode selectedEpisode)
    {
        if (IsLoadingChapter)
        {
            return;
        }

        int currentChapter = Game.CurrentChapter;
        // Read before the allEpisodes branch, so selectedEpisode must be a key of Game.episodes
        // even in all-episodes mode.
        int episodeNumber = Game.episodes[selectedEpisode].episodeNumber;
        int firstChapterNr = 0;
        int lastChapterNr = 0;

        // if we are displaying all the available episodes
        if (allEpisodes)
        {
            // only create the number of cards of chapters unlocked
            numberOfCards = Game.UnlockedChapters;
            numberOfChapters = numberOfCards;
            firstChapterNr = 0;
            lastChapterNr = (numberOfCards - 1);
        }
        else
        {
            if (selectedEpisode != episode)
            {
                return;
            }

            // remove prevChapters from the num. of chapters to display (e.g. episode 2, 3 etc.)
            numberOfChapters = Game.GetUnlockedChapters(selectedEpisode) - Game.episodes[selectedEpisode].prevChapters;

            // do not create more cards than the number of chapters that exist in the episode
            numberOfChapters = Mathf.Min(numberOfChapters, Game.episodes[selectedEpisode].chapters);

            // needs also to create an extra card if we are not in the first or the last episode
            numberOfCards = numberOfChapters + (episodeNumber > 1 && episodeNumber < Game.episodes.Count ? 2 : 1);

            firstChapterNr = Game.episodes[selectedEpisode].prevChapters;
            lastChapterNr = Game.episodes[selectedEpisode].prevChapters + Game.episodes[selectedEpisode].chapters - 1;
        }

        if (chapters != null)
        {
            // no need to re-create the prefabs as these haven't changed
            if (numberOfCards == chapters.Count)
            {
                return;
            }

            foreach (GameObject go in chapters)
            {
                Destroy(go);
            }
        }

        TextAsset chaptersText;
        if (!GetChaptersTextFile(out chaptersText))
        {
            return;
        }

        // The capacity ignores the episode cards, but the List grows as they are inserted.
        chapters = new List<GameObject>(numberOfChapters);

        int actualStartChapter = 0;

        // if we are not in the first episode, create an episode start screen card
        // first cards are shifted by one
        if (episodeNumber > 1)
        {
            CreateEpisodeCard(0, episodeNumber - 1);
            actualStartChapter++;
        }

        CreateChapterCards(chaptersText, firstChapterNr, actualStartChapter);

        // if we are displaying all the available episodes
        if (allEpisodes)
        {
            // get the actual currentChapter card position
            // -1 as indexes start at 0, but chapter numbers start at 1
            curIdx = Mathf.Clamp(currentChapter - 1, 0, lastChapterNr);
        }
        else
        {
            // the current chapter is not loaded. Go to the back of this episode instead
            if (selectedEpisode != Game.GetEpisode(currentChapter))
            {
                // If the current chapter belongs to another episode, the selector points at the
                // trailing end card. In the last episode it points at index 1, the first chapter
                // after the leading episode card.
                curIdx = episodeNumber < Game.episodes.Count ? chapters.Count : 1;
            }
            else
            {
                // the current chapter is loaded in this episode
                curIdx = (currentChapter - firstChapterNr - 1) + actualStartChapter;
            }

            // if we are not in the last episode, create an episode end screen card
            // as they are not instantiated in the loop above
            if (episodeNumber < Game.episodes.Count)
            {
                // Appended after the chapter cards, so its index equals the current card count.
                CreateEpisodeCard(chapters.Count, episodeNumber + 1);
            }
        }

        // Clamped to the cards built, so the trailing episode card can be the one shown.
        curIdx = Mathf.Clamp(curIdx, 0, chapters.Count - 1);

        // Setting oldPos too keeps FixedUpdate from reading the jump as a huge drag velocity.
        curPos = oldPos = -curIdx;

        // manage button highlight caching if needed
        if (Game.CurrentUserInteraction == UserInteractionType.CONSOLE && ConsoleController.Instance)
        {
            if (!buttonToHighlight)
            {
                // Only the first cached button is kept, so a later Reset keeps highlighting the
                // button from the first build.
                buttonToHighlight = chapters[curIdx].transform.GetComponentInChildren<ConsoleButton>();
            }

            ConsoleController.Instance.HighlightMenuButton(buttonToHighlight);
        }
    }

    private bool GetChaptersTextFile(out TextAsset chaptersText)
    {
        // The file is named per language, for example chapters_en; English when the language has
        // none. If that is missing too, the whole selector is disabled instead of showing empty
        // cards.
        string textFileName = "chapters_" + Game.GetSelectedLanguageInfo().code;

        chaptersText = CommentsParser.LoadLocalized("chapters");
        if (chaptersText == null)
        {
            Debug.LogError("Error: Unable to locate the \"" + textFileName + "\" file. (" + GetType() + ")");
            gameObject.SetActive(false);
            return false;
        }

        return true;
    }

    private void CreateChapterCards(TextAsset chaptersText, int firstChapterIndex, int startIndex)
    {
        // these are used only to cache an button to highlight with the console
        ConsoleButton restartBtn = null;
        ConsoleButton continueBtn = null;

        bool hasPlayedBefore = Game.HasPlayedBefore;

        // Each line is title;image;level;past-or-present;description. Line j is the global chapter
        // index, so episodes read from prevChapters onward. A line with fewer than 3 fields skips
        // its card but still uses a slot index.
        string[] text = chaptersText.text.Split('\n');

        for (int i = startIndex, j = firstChapterIndex; i < numberOfChapters + startIndex; i++, j++)
        {
            string[] chapterInfo = text[j].Trim().Split(';');
            if (chapterInfo.Length < 3)
            {
                continue;
            }

            // Insert, not Add, so that index i stays aligned with consoleButtons[i] after a
            // leading episode card at 0.
            chapters.Insert(i, Instantiate(chapterPrefab));
            chapters[i].transform.parent = transform;
            chapters[i].transform.localPosition = new Vector3((i + curPos) * SPACING, 0.0f, 0.0f);
            consoleButtons[i] = new List<ConsoleButton>();

            foreach (Transform child in chapters[i].gameObject.transform)
            {
                if (child.gameObject.name == "image")
                {
                    child.GetComponent<Renderer>().material.mainTexture = Resources.Load(chapterInfo[1]) as Texture;
                }

                else if (child.gameObject.name == "card")
                {
                    // The card width drives SPACING in Update, so it is taken from the prefab's
                    // card child.
                    CARD_SCALE = child.transform.localScale.x;
                }

                else if (child.gameObject.name == "title")
                {
                    TextMesh childTextMesh = child.GetComponent<TextMesh>();

                    if (childTextMesh)
                    {
                        if (Game.GetSelectedLanguage() == GameLanguage.FARSI)
                        {
                            // Farsi is passed through ArabicFixer so TextMesh draws the letters
                            // joined and in display order.
                            childTextMesh.text = ArabicFixer.Fix(chapterInfo[0], false, false);
                        }
                        else
                        {
                            childTextMesh.text = chapterInfo[0];
                        }
                    }
                }

                else if (child.gameObject.name == "description")
                {
                    TextMesh childTextMesh = child.GetComponent<TextMesh>();

                    if (childTextMesh)
                    {
                        // Field 4 is read even though only 3 fields are checked above, so
                        // description lines need all five fields.
                        childTextMesh.text = HelperFuncs.LineSplit(chapterInfo[4], childTextMesh, DESCRIPTION_WIDTH);
                    }
                }
            }

            // if the player has not played before, don't show the restart button
            // as there's nothing to restart from
            if (!hasPlayedBefore)
            {
                GameObject newButton = Instantiate(chapterStartButtonPrefab);
                newButton.transform.parent = chapters[i].gameObject.transform;
                newButton.transform.localPosition = chapterStartButtonPrefab.transform.localPosition;

                ClickableStartChapter clickable = newButton.gameObject.GetComponent<ClickableStartChapter>();
                clickable.levelName = chapterInfo[2];
                clickable.gameTime = (chapterInfo[3] == "past") ? WarpController.GameTime.PAST : WarpController.GameTime.PRESENT;
                clickable.chapterNumber = j + 1;

                ConsoleButton cb = newButton.GetComponent<ConsoleButton>();
                HelperFuncs.Assert(this, cb != null, "Missing ConsoleButton script on a start button!");
                consoleButtons[i].Add(cb);
            }
            else
            {
                if (Game.CurrentChapter == j + 1)
                {
                    // current chapter shows restart button
                    GameObject newButton = Instantiate(chapterRestartButtonPrefab);
                    newButton.transform.parent = chapters[i].gameObject.transform;
                    newButton.transform.localPosition = chapterRestartButtonPrefab.transform.localPosition;

                    ClickableStartChapter clickable = newButton.gameObject.GetComponent<ClickableStartChapter>();
                    clickable.levelName = chapterInfo[2];
                    clickable.gameTime = (chapterInfo[3] == "past") ? WarpController.GameTime.PAST : WarpController.GameTime.PRESENT;
                    clickable.chapterNumber = j + 1;

                    ConsoleButton consoleButton = newButton.GetComponent<ConsoleButton>();
                    HelperFuncs.Assert(this, consoleButton != null, "Missing ConsoleButton script on a start button!");
                    consoleButtons[i].Add(consoleButton);

                    restartBtn = consoleButton;
                    newButton.name = "button_restart";


                    // also current chapter shows continue button which points to a different chapter level card
                    GameObject newContinueButton = Instantiate(chapterContinueButtonPrefab);
                    newContinueButton.transform.parent = chapters[i].gameObject.transform;
                    newContinueButton.transform.localPosition = chapterContinueButtonPrefab.transform.localPosition;

                    continueBtn = newContinueButton.GetComponent<ConsoleButton>();
                    HelperFuncs.Assert(this, continueBtn != null, "Missing ConsoleButton script on continue button!");
                    consoleButtons[i].Add(continueBtn);
                }
                else
                {
                    GameObject newButton = Instantiate(chapterStartButtonPrefab);
                    newButton.transform.parent = chapters[i].gameObject.transform;
                    newButton.transform.localPosition = chapterStartButtonPrefab.transform.localPosition;

                    ClickableStartChapter clickable = newButton.gameObject.GetComponent<ClickableStartChapter>();
                    clickable.levelName = chapterInfo[2];
                    clickable.gameTime = (chapterInfo[3] == "past") ? WarpController.GameTime.PAST : WarpController.GameTime.PRESENT;
                    clickable.chapterNumber = j + 1;

                    ConsoleButton cb = newButton.GetComponent<ConsoleButton>();
                    HelperFuncs.Assert(this, cb != null, "Missing ConsoleButton script on a start button!");
                    consoleButtons[i].Add(cb);
                }
            }
        }

        // cache the button which we might need to highlight for the console:
        // always prioritize the continue button (as it points to the curren level card)
        buttonToHighlight = (continueBtn != null) ? continueBtn : restartBtn;
    }

    /// <summary>
    /// Builds a card that loads another episode. An episode number outside the Episode enum logs an
    /// error and adds no card, which shifts later card indexes.
    /// </summary>
    private void CreateEpisodeCard(int index, int episodeNumber)
    {
        Episode episode;

        if (Enum.IsDefined(typeof(Episode), episodeNumber))
        {
            episode = (Episode)Enum.ToObject(typeof(Episode), episodeNumber);
        }
        else
        {
            Debug.LogError("Error: Unable to find episode nr." + episodeNumber + ". (" + GetType() + ")");
            return;
        }

        chapters.Insert(index, Instantiate(chapterEpisodePrefab));
        chapters[index].transform.parent = transform;
        chapters[index].transform.localPosition = new Vector3((index + curPos) * SPACING, 0.0f, 0.0f);
        consoleButtons[index] = new List<ConsoleButton>();

        foreach (Transform child in chapters[index].gameObject.transform)
        {
            if (child.gameObject.name == "title")
            {
                if (Game.GetSelectedLanguage() == GameLanguage.CHINESE)
                {
                    child.GetComponent<TextMesh>().text = Game.episodes[episode].chineseName;
                }
                else
                {
                    child.GetComponent<TextMesh>().text = Game.episodes[episode].name;
                }
            }

            else if (child.gameObject.name == "description")
            {
                TextMesh childTextMesh = child.GetComponent<TextMesh>();

                if (childTextMesh)
                {
                    childTextMesh.text = string.Empty;
                }
            }

            else if (child.gameObject.name == "button_episode_card")
            {
                // The button component is added at runtime, so the episode prefab needs no
                // ConsoleButton of its own.
                ConsoleButton cb = child.gameObject.AddComponent<ConsoleButton>();
                HelperFuncs.Assert(this, cb != null, "Missing ConsoleButton script on button_episode_card button!");
                consoleButtons[index].Add(cb);
            }
        }

        ClickableEpisodeSelect episodeLoadButton = chapters[index].GetComponentInChildren<ClickableEpisodeSelect>();
        HelperFuncs.Assert(this, episodeLoadButton != null, "Unable to find retrieve ClickableEpisodeSelect");

        if (episodeLoadButton)
        {
            episodeLoadButton.episodeToLoad = episode;
        }
    }

    // Choose which button to highlight within ChapterSelector's chapter card
    public ConsoleButton GetButtonToHighlight()
    {
        string chapterBtnType = string.Empty;

        // Outside all-episodes mode, a chapter card's index less the leading episode card, plus
        // prevChapters, converts it to a global chapter index; episode cards hold no chapter. Only
        // a played game has a continue button.
        int firstChapterCard = (Game.episodes[episode].episodeNumber > 1) ? 1 : 0;
        bool isChapterCard = curIdx >= firstChapterCard && curIdx < firstChapterCard + numberOfChapters;
        if (Game.HasPlayedBefore && ((allEpisodes && curIdx == Game.CurrentChapter - 1) || (isChapterCard && curIdx - firstChapterCard + Game.episodes[episode].prevChapters == Game.CurrentChapter - 1)))
        {
            chapterBtnType = "button_continue";
        }
        else if (allEpisodes)
        {
            chapterBtnType = "button_start";
        }
        // find the "last chapter before an episode change button" in the current episode and jump to next episode
        else if ((episode == Episode.EPISODE_ONE && curIdx < numberOfCards - 1) ||
                 (episode == Episode.EPISODE_TWO && curIdx != 0))
        {
            chapterBtnType = "button_start";
        }
        else
        {
            chapterBtnType = "button_episode_card";
        }

        // Buttons copied from a prefab are named after it with "(Clone)"; the restart button is renamed.
        Transform buttonTransform = chapters[curIdx].transform.Find(chapterBtnType) ?? chapters[curIdx].transform.Find(chapterBtnType + "(Clone)");
        ConsoleButton consoleButton;

        HelperFuncs.Assert(this, buttonTransform != null, "Unable to find a button to highlight");

        consoleButton = buttonTransform.GetComponent<ConsoleButton>();

        HelperFuncs.Assert(this, consoleButton != null, "Unable to find a ConsoleButton script on the button to highlight");

        return consoleButton;
    }

    public override bool Select()
    {
        return true;
    }

    public override void Scroll(Vector2 fingerPos)
    {
        isScrolling = true;

        float pixWidth = Camera.main.pixelRect.width;
        float worldWidth = Camera.main.orthographicSize * Camera.main.aspect / 2.0f;
        // Converts finger pixels to the selector's local units. The extra factor of 1.1 makes
        // dragging slightly faster than the finger.
        float pix2World = worldWidth / pixWidth / transform.localScale.x;

        curPos += fingerPos.x * pix2World * 1.1f;
    }

    public override void Release()
    {
        isScrolling = false;
    }

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.green;
        // Editor-only gauge: the horizontal line's length shows the current scroll velocity.
        Gizmos.DrawLine(new Vector3(0, -4, 30.0f), new Vector3(0, -6, 30.0f));
        Gizmos.DrawLine(new Vector3(0, -5, 30.0f), new Vector3(curVel * 10.0f, -5, 30.0f));
    }
}
