/*
 * Represents one chapter entry: it shows the chapter number and title, passes clicks on its main
 * button on through onClicked, and owns a start button, a continue button and a line-and-circle
 * highlight. ActivateButtons and DeactivateButtons swap which controls the console controller can
 * reach. While deactivated, only the main chapter button is registered. While activated, the start
 * button is registered instead, plus the continue button for the current chapter of a played game.
 * ShowLineAndCircle and HideLineAndCircle only set a state; Update then animates the highlight
 * frame by frame until the state returns to None.
 */
using UnityEngine;

public class ChapterSelectorButtonPC : ClickableObject
{
    /// <summary>
    /// Listeners receive the entry itself, so one handler shared by many entries can tell which
    /// chapter was clicked.
    /// </summary>
    public delegate void OnClicked(ChapterSelectorButtonPC button);

    [SerializeField]
    private TextMesh levelNumberTM;

    [SerializeField]
    private TextMesh chapterTitleTM;

    [SerializeField]
    private ClickableGenericButton button;

    [SerializeField]
    private Transform line;

    [SerializeField]
    private Transform circle;

    /// <summary>
    /// The four speed fields are the seconds a full 0-to-1 sweep takes, because Update adds or
    /// removes Time.deltaTime divided by the speed on each frame.
    /// </summary>
    [SerializeField]
    private float showLineSpeed;

    [SerializeField]
    private float showCircleSpeed;

    [SerializeField]
    private float hideLineSpeed;

    [SerializeField]
    private float hideCircleSpeed;

    [SerializeField]
    private ClickableStartChapter startButton;

    [SerializeField]
    private ClickableGenericButton continueButton;

    [SerializeField]
    private Material normalButtonMat;

    [SerializeField]
    private Material currentButtonMat;

    public OnClicked onClicked;

    private ConsoleButton chapterConsoleButton;
    private ConsoleButton continueConsoleButton;
    private ConsoleButton startConsoleButton;

    /// <summary>
    /// Showing runs the line, then the circle. Hiding runs in reverse, circle then line. Both paths
    /// end in None.
    /// </summary>
    private enum HighlightingState
    {
        ShowLine,
        ShowCircle,
        HideLine,
        HideCircle,
        None
    }
    /// <summary>
    /// None makes Update return at once, so nothing animates until ShowLineAndCircle or
    /// HideLineAndCircle is called.
    /// </summary>
    private HighlightingState highlightState = HighlightingState.None;
    private float highlightCircleVisibility;

    public Vector3 StartPosition
    {
        get;
        set;
    }

    /// <summary>
    /// Zero-based index, one lower than ChapterNumber; until the setter has run, ChapterNumber is 0
    /// and this returns -1.
    /// </summary>
    public int ChapterIndex
    {
        get
        {
            return ChapterNumber - 1;
        }

        set
        {
            // Setting index 4 stores chapter number 5, gives the start button chapter number 5 and
            // shows "5" as the level number.
            ChapterNumber = value + 1;
            startButton.chapterNumber = ChapterNumber;
            levelNumberTM.text = ChapterNumber.ToString();
        }
    }

    public int ChapterNumber
    {
        get;
        private set;
    }

    public bool IsCredits
    {
        get;
        set;
    }

    /// <summary>
    /// GameTime and LevelName read and write the start button's own fields, so no separate copy is
    /// kept in this class.
    /// </summary>
    public WarpController.GameTime GameTime
    {
        get
        {
            return startButton.gameTime;
        }
        set
        {
            startButton.gameTime = value;
        }
    }

    public string LevelName
    {
        get
        {
            return startButton.levelName;
        }
        set
        {
            startButton.levelName = value;
        }
    }

    public string ChapterTitle
    {
        get
        {
            return chapterTitleTM.text;
        }
        set
        {
            chapterTitleTM.text = value;
        }
    }

    public ClickableGenericButton Button
    {
        get
        {
            return button;
        }
    }

    public ConsoleButton ButtonConsole
    {
        get
        {
            return chapterConsoleButton;
        }
    }

    public ClickableGenericButton ContinueButton
    {
        get
        {
            return continueButton;
        }
    }

    public ConsoleButton ContinueConsoleButton
    {
        get
        {
            return continueConsoleButton;
        }
    }

    public ClickableStartChapter StartButton
    {
        get
        {
            return startButton;
        }
    }

    public ConsoleButton StartConsoleButton
    {
        get
        {
            return startConsoleButton;
        }
    }

    public Material ButtonMaterial
    {
        get
        {
            return button.GetComponent<Renderer>().material;
        }
    }

    public Material LevelNumberMaterial
    {
        get
        {
            return levelNumberTM.GetComponent<Renderer>().material;
        }
    }

    protected override void Awake()
    {
        HelperFuncs.Assert(this, levelNumberTM != null, "levelNumberTM is null");
        HelperFuncs.Assert(this, chapterTitleTM != null, "chapterTitleTM is null");
        HelperFuncs.Assert(this, line != null, "line is null");
        HelperFuncs.Assert(this, circle != null, "circle is null");
        HelperFuncs.Assert(this, normalButtonMat != null, "normalButtonMat is null");
        HelperFuncs.Assert(this, currentButtonMat != null, "currentButtonMat is null");

        HelperFuncs.Assert(this, startButton != null, "startButton is null");
        startConsoleButton = startButton.GetComponent<ConsoleButton>();
        HelperFuncs.Assert(this, startConsoleButton != null, "startConsoleButton is null");

        HelperFuncs.Assert(this, continueButton != null, "continueButton is null");
        continueConsoleButton = continueButton.GetComponent<ConsoleButton>();
        HelperFuncs.Assert(this, continueConsoleButton != null, "continueConsoleButton is null");

        HelperFuncs.Assert(this, button != null, "button is null");
        chapterConsoleButton = button.GetComponent<ConsoleButton>();
        HelperFuncs.Assert(this, chapterConsoleButton != null, "consoleChapterButton is null");

        // Entries start deactivated: start and continue are unregistered with their colliders off,
        // and only the main chapter button is reachable by the console.
        DeactivateButtons();
    }

    protected override void OnEnable()
    {
        base.OnEnable();
        // Adding the handler here and removing it in OnDisable keeps exactly one subscription per
        // enable.
        button.onClickedCallback += OnButtonClicked;
    }

    protected override void Start()
    {
        // The button callback is added in OnEnable, so it comes back when the object is re-enabled.
    }

    // Update is called once per frame
    protected override void Update()
    {
        if (highlightState == HighlightingState.None)
        {
            return;
        }

        if (highlightState == HighlightingState.ShowLine)
        {
            Vector3 newLocalScale = line.localScale;
            // With showLineSpeed 0.5 at 60 frames per second, each frame adds about 0.033, so the
            // line reaches full width in about 30 frames. Clamp01 caps the scale at 1, so the test
            // below is met exactly.
            newLocalScale.x = Mathf.Clamp01(newLocalScale.x + Time.deltaTime / showLineSpeed);
            line.localScale = newLocalScale;

            if (line.localScale.x >= 1.0f)
            {
                highlightState = HighlightingState.ShowCircle;
            }
        }
        else if (highlightState == HighlightingState.HideLine)
        {
            Vector3 newLocalScale = line.localScale;
            newLocalScale.x = Mathf.Clamp01(newLocalScale.x - Time.deltaTime / hideLineSpeed);
            line.localScale = newLocalScale;

            if (line.localScale.x <= 0.0f)
            {
                highlightState = HighlightingState.None;
            }
        }
        else if (highlightState == HighlightingState.ShowCircle)
        {
            // The visibility is read back from the material every frame, so an animation started
            // part-way continues from the circle's current value rather than from 0.
            highlightCircleVisibility = circle.GetComponent<Renderer>().material.GetFloat("_PercentageVisible");
            highlightCircleVisibility = Mathf.Clamp01(highlightCircleVisibility + Time.deltaTime / showCircleSpeed);
            circle.GetComponent<Renderer>().material.SetFloat("_PercentageVisible", highlightCircleVisibility);

            if (highlightCircleVisibility >= 1.0f)
            {
                highlightState = HighlightingState.None;
            }
        }
        else if (highlightState == HighlightingState.HideCircle)
        {
            highlightCircleVisibility = circle.GetComponent<Renderer>().material.GetFloat("_PercentageVisible");
            highlightCircleVisibility = Mathf.Clamp01(highlightCircleVisibility - Time.deltaTime / hideCircleSpeed);
            circle.GetComponent<Renderer>().material.SetFloat("_PercentageVisible", highlightCircleVisibility);

            // Only a fully hidden circle hands over to shrinking the line, which keeps the reverse
            // order of the show sequence.
            if (highlightCircleVisibility <= 0.0f)
            {
                highlightState = HighlightingState.HideLine;
            }
        }
        else
        {
            Debug.LogError("(" + GetType() + ") - Error: Unknown highlightState: " + highlightState.ToString());
        }
    }

    private void OnButtonClicked()
    {
        // The check is needed because OnDisable clears onClicked, and the delegate can also have
        // no subscribers.
        if (onClicked != null)
        {
            onClicked(this);
        }
    }

    protected override void OnDisable()
    {
        base.OnDisable();
        // Clearing onClicked drops all subscribers, so listeners must subscribe again after the
        // object is re-enabled. The button callback comes back in OnEnable.
        button.onClickedCallback -= OnButtonClicked;
        onClicked = null;
    }

    public void SetAsCurrentChapter()
    {
        button.GetComponent<Renderer>().material = currentButtonMat;
    }

    public void ShowLineAndCircle()
    {
        highlightState = HighlightingState.ShowLine;
    }

    public void HideLineAndCircle()
    {
        // Hiding begins with the circle; if the circle is already at 0, the next frame moves
        // straight on to HideLine.
        highlightState = HighlightingState.HideCircle;
    }

    public void ActivateButtons()
    {
        // always activate start button
        startButton.Activate(false);
        startButton.GetComponent<Collider>().enabled = true;

        // The start button is the default console highlight; the continue button replaces it when
        // it is activated below.
        ConsoleButton cbToHighlight = startConsoleButton;
        // also register the startConsoleButton if needed
        if (startConsoleButton)
        {
            startConsoleButton.RegisterToController();
        }

        // if this chapter is the current chapter, and the player has played before, also register and activate the continue button
        // we need to make sure the game has started before activating the continue button...
        if (ChapterIndex == Game.CurrentChapter - 1 && Game.HasPlayedBefore)
        {
            // This is reached only by the entry whose ChapterIndex equals Game.CurrentChapter - 1,
            // for example index 2 when the current chapter is 3.
            continueButton.Activate(false);
            continueButton.GetComponent<Collider>().enabled = true;

            if (continueConsoleButton)
            {
                continueConsoleButton.RegisterToController();
                cbToHighlight = continueConsoleButton;
            }
        }
            
        if (chapterConsoleButton)
        {
            // While the entry is open, the console reaches its start and continue buttons rather
            // than the chapter button itself; DeactivateButtons reverses this swap.
            chapterConsoleButton.UnregisterToController();
        }

        // The highlight is moved only when console input is in use and a controller exists, so
        // touch or mouse play leaves the highlight alone.
        if (Game.CurrentUserInteraction == UserInteractionType.CONSOLE && ConsoleController.Instance)
        {
            ConsoleController.Instance.HighlightMenuButton(cbToHighlight);
        }
    }

    public void DeactivateButtons()
    {
        if (startConsoleButton)
        {
            startConsoleButton.UnregisterToController();
        }
        if (continueConsoleButton)
        {
            continueConsoleButton.UnregisterToController();
        }
        if (chapterConsoleButton)
        {
            chapterConsoleButton.RegisterToController();
        }

        // Disabling the colliders as well as deactivating the buttons stops pointer input from
        // reaching buttons that are hidden.
        startButton.Deactivate(false);
        startButton.GetComponent<Collider>().enabled = false;

        continueButton.Deactivate(false);
        continueButton.GetComponent<Collider>().enabled = false;
    }
}
