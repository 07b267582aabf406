using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Playing with a gamepad: the ConsoleController on the boot scene's Game object, driven through the host's
/// joystick axes and buttons.
/// </summary>
public class ConsoleTests : GameTest
{
	private const string ACTION = "joystick button 0";
	private const string BACK = "joystick button 1";
	private const string COMMENT = "newcam/camera/dialog/commentBoxContainer/commentbox";
	private const string DIALOGUE = "newcam/camera/dialog/dialogBoxContainer/dialogbox";
	private const string MONOLOGUE = "newcam/camera/dialog/monologBoxContainer/monologbox";

	private static void Press(string button = ACTION)
	{
		Host.SetButton(button, true);
		Host.Frame();
		Host.SetButton(button, false);
		Host.Frame();
	}

	/// <summary>
	/// Holds the stick until the hero has passed x; it stays held (release with LetGo).
	/// </summary>
	private static void HoldTo(float x)
	{
		float dir = Mathf.Sign(x - Game.Hero.transform.position.x);
		Host.SetAxis("Horizontal", dir);
		for (int i = 0; i < 300 && (Game.Hero.transform.position.x - x) * dir < 0f; i++)
		{
			Host.Frame();
		}
	}

	private static void LetGo()
	{
		Host.SetAxis("Horizontal", 0f);
		Host.RunFor(1f);
	}

	private static void WalkTo(float x)
	{
		HoldTo(x);
		LetGo();
	}

	private static void Tilt(float x, string axis = "Horizontal")
	{
		Host.SetAxis(axis, x);
		Host.Frame();
		Host.SetAxis(axis, 0f);
		Host.RunFor(1f);
	}

	/// <summary>
	/// Highlighted: a highlight shown at least at half strength, not one fading in or out.
	/// </summary>
	private static bool Lit(string name)
	{
		ConsoleObjectHighlight highlight = GameObject.Find(name).GetComponentInChildren<ConsoleObjectHighlight>();
		return highlight && highlight.GetComponent<Renderer>().material.color.a >= 0.49f;
	}

	private static float ItemAlpha(string name)
	{
		GameObject gfx = GameObject.Find("newcam/camera/buttons/" + name + "/gfx");
		return gfx ? gfx.GetComponent<Renderer>().material.color.a : 0f;
	}

	private static int HighlightCount()
	{
		return Object.FindObjectsOfType<ConsoleObjectHighlight>().Length;
	}

	/// <summary>
	/// How many of the controller's listeners to that event are the object's.
	/// </summary>
	private static int Listeners(string eventName, Object target)
	{
		System.Delegate listeners = (System.Delegate)typeof(ConsoleController).GetField(eventName, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(ConsoleController.Instance);
		return listeners == null ? 0 : System.Array.FindAll(listeners.GetInvocationList(), d => (object)d.Target == target).Length;
	}

	/// <summary>
	/// An episode's chapter cards, episode one's unless named.
	/// </summary>
	private void OpenChapters(string screen = "ep1_chapters")
	{
		StartGame();
		ClickableObject.ExecuteCommands("level=" + screen);
		Host.RunFor(1.5f);
		Assert.Equal(screen, CurrentScreen());
	}

	[Fact]
	public void GamepadInputSwitchesToConsoleModeAndMouseInputBack()
	{
		StartLevel();
		Assert.Equal(UserInteractionType.MOUSE, Game.CurrentUserInteraction);
		Assert.Equal(0, HighlightCount());

		// The press that switches only switches: it clicks nothing.
		Press();
		Host.RunFor(1f);
		Assert.Equal(UserInteractionType.CONSOLE, Game.CurrentUserInteraction);
		Assert.True(ConsoleController.Instance.IsInConsoleMode);
		Assert.True(Lit("note"));
		Assert.Equal(string.Empty, Text(COMMENT));

		Scenes.ClickAt(new Vector3(640, 500, 0));
		Host.RunFor(1f);
		Assert.Equal(UserInteractionType.MOUSE, Game.CurrentUserInteraction);
		Assert.False(ConsoleController.Instance.IsInConsoleMode);
		Assert.Equal(0, HighlightCount());
	}

	[Fact]
	public void StickWalksTheHeroAndHighlightsObjectsAtFullDistanceAheadHalfBehind()
	{
		// Objects reach 15 (MEDIUM), half that behind: radio -14, poster -10, note -4, safe 8, boss 14.
		StartLevel();
		Press();
		float start = Game.Hero.transform.position.x;

		HoldTo(6f);
		Assert.True(Game.Hero.transform.position.x > start);
		Assert.True(Lit("boss"));    // 8 ahead
		Assert.True(Lit("safe"));
		Assert.False(Lit("note"));   // 10 behind
		Assert.False(Lit("poster"));

		// Standing, the last direction counts.
		LetGo();
		Assert.True(Lit("boss"));
		Assert.False(Lit("note"));

		HoldTo(-2f);
		Assert.True(Lit("poster"));  // 8 ahead
		Assert.True(Lit("note"));
		Assert.False(Lit("safe"));   // 10 behind: loses its highlight
		Assert.False(Lit("boss"));

		WalkTo(40f);
		Assert.Equal(0, HighlightCount());
	}

	[Fact]
	public void OnlyObjectsOfTheCurrentTimeAreHighlighted()
	{
		// level_02 starts in the future: clock_past at 5, clock_future at 10.
		StartLevel("level_02");
		Press();
		WalkTo(1f);
		Assert.True(Lit("clock_future"));
		Assert.False(Lit("clock_past"));

		Camera.main.GetComponent<WarpController>().Warp(false);
		Host.RunFor(1f);
		Assert.True(Lit("clock_past"));
		Assert.False(Lit("clock_future"));
	}

	[Fact]
	public void ButtonClicksTheSelectedObjectAndItsCommentShows()
	{
		StartLevel();
		Press();
		Host.RunFor(0.5f);
		Press();
		Host.RunFor(3f);
		Assert.Contains("Meet me at the docks", Text(COMMENT));
	}

	[Fact]
	public void ButtonTurnsTheDialoguesLinesToItsEndAndClosesTheMonologue()
	{
		StartLevel();
		Press();
		WalkTo(11f);
		Press();
		Host.RunFor(3f);
		foreach (string line in new string[] { "You are late again, Joe.", "The tram broke down.", "Just find that safe." })
		{
			Assert.Equal(line, Text(DIALOGUE));
			Press();
			Host.RunFor(0.5f);
		}
		Assert.Null(GameObject.Find(DIALOGUE));
		Host.RunFor(1f);
		Assert.NotNull(GameObject.Find("newcam/camera/buttons/inv_time_machine_on"));

		WalkTo(-13f);
		Press();
		Host.RunFor(3f);
		Assert.Equal("Static and a distant song.", Text(MONOLOGUE));
		Press();
		Host.RunFor(0.5f);
		Press();
		Host.RunFor(0.5f);
		Assert.Null(GameObject.Find(MONOLOGUE));
	}

	[Fact]
	public void SelectionPrefersObjectsAheadOfTheHero()
	{
		// At 1.5 walking right the note is nearer (5.5 behind) than the safe (6.5 ahead), but behind counts double.
		StartLevel();
		Press();
		WalkTo(1.5f);
		Press();
		Host.RunFor(3f);
		Assert.Equal("Locked tight.", Text(COMMENT));
	}

	[Fact]
	public void FreezeControllerStopsTheStickUntilUnfreeze()
	{
		StartLevel();
		Press();
		float start = Game.Hero.transform.position.x;

		ClickableObject.ExecuteCommands("freezecontroller");
		Host.SetAxis("Horizontal", 1f);
		Host.RunFor(1f);
		Host.SetAxis("Horizontal", 0f);
		Press();
		Host.RunFor(2f);
		Assert.Equal(start, Game.Hero.transform.position.x);
		Assert.Equal(string.Empty, Text(COMMENT));

		ClickableObject.ExecuteCommands("unfreezecontroller");
		WalkTo(start + 3f);
		Assert.True(Game.Hero.transform.position.x >= start + 3f);
	}

	[Fact]
	public void IdleAnimationsWaitWhileGamepadInputComes()
	{
		StartLevel();
		Animation animation = Game.Hero.GetComponent<Animation>();
		foreach (string clip in new string[] { "idleCombMustache", "idleCombHair" })
		{
			animation.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		}
		bool groomed = false;

		// Idle clips come after 5 to 20 s without input; a held button is input on every frame.
		Host.SetButton("joystick button 1", true);
		for (int i = 0; i < 25 * 60; i++)
		{
			Host.Frame();
			groomed |= animation.IsPlaying("idleCombMustache") || animation.IsPlaying("idleCombHair");
		}
		Assert.False(groomed);

		Host.SetButton("joystick button 1", false);
		for (int i = 0; i < 25 * 60 && !groomed; i++)
		{
			Host.Frame();
			groomed |= animation.IsPlaying("idleCombMustache") || animation.IsPlaying("idleCombHair");
		}
		Assert.True(groomed);
	}

	[Fact]
	public void BackButtonOnTheChaptersScreenOpensTheTitle()
	{
		StartGame();
		Scenes.Click("button_play");
		Host.RunFor(1.5f);
		Press(BACK);
		Host.RunFor(1f);
		Assert.Equal("pc_chapters", CurrentScreen());
		Press(BACK);
		Host.RunFor(1.5f);
		Assert.Equal("pc_title", CurrentScreen());
	}

	[Fact]
	public void BackButtonInALevelSavesTheHeroAndOpensTheMenuAsEscapeDoes()
	{
		StartLevel();
		Press();
		WalkTo(5f);
		float x = Game.Hero.transform.position.x;
		Press(BACK);
		Host.RunFor(2f);
		Assert.Equal(Game.PC_CHAPTERS_SCENE, CurrentScreen());
		Assert.Equal(x, PersistentData.GetFloat(PersistentData.PLAYER_POS), 0.3f);
	}

	[Fact]
	public void StickDownChoosesTheSecondItemWhichShowsSelectedAndIsUsedOnTheObject()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("show=inv_coin,inv_key");
		Host.RunFor(1.2f);
		Press();
		WalkTo(1.5f);
		Tilt(-1f, "Vertical");
		Tilt(-1f, "Vertical");
		ButtonsController bar = GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
		Assert.Equal("inv_key", bar.GetSelectedItem().name);
		Assert.Equal(1f, ItemAlpha("inv_key"));
		Assert.Equal(0.5f, ItemAlpha("inv_coin"));

		Press();
		Host.RunFor(2f);
		Assert.Equal("It fits!", Text(COMMENT));

		// The used item fades out (its highlight lets go), the other one is back at full strength.
		for (int i = 0; i < 300 && ItemAlpha("inv_key") == 1f; i++)
		{
			Host.Frame();
		}
		Assert.InRange(ItemAlpha("inv_key"), 0.01f, 0.99f);
		Host.RunFor(3f);
		Assert.True(GameObject.Find("safe_open").GetComponent<Collider>().enabled);
		Assert.Equal(0f, ItemAlpha("inv_key"));
		Assert.Equal(1f, ItemAlpha("inv_coin"));
	}

	[Fact]
	public void ConsoleModeOnAPlayedChaptersScreenHighlightsTheCurrentChaptersContinueButton()
	{
		PlayerPrefs.SetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS, 3);
		PlayerPrefs.SetInt(PersistentData.CURRENT_CHAPTER, 2);
		OpenChapters();
		Press();
		Host.RunFor(1f);
		Assert.True(Lit("button_continue(Clone)"));
		Assert.Equal(1, HighlightCount());
	}

	[Theory]
	[InlineData("ep1_chapters", "button_episode_card")]
	[InlineData("ep2_chapters", "button_continue(Clone)")]
	public void ConsoleModeOnCardsTheMouseOpenedHighlightsOnlyAChapterCardOfThisEpisodeForTheCurrentChapter(string screen, string lit)
	{
		// Episode two bought, the current chapter is its first, 6: episode one's cards centre their trailing episode
		// card, episode two's The Station's card, after their leading episode card.
		PlayerPrefs.SetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS, 5);
		PlayerPrefs.SetInt(PersistentData.EPISODE_TWO_UNLOCKED, 1);
		PlayerPrefs.SetInt(PersistentData.CURRENT_CHAPTER, 6);
		OpenChapters(screen);

		System.IO.TextWriter console = System.Console.Out;
		System.IO.StringWriter output = new System.IO.StringWriter();
		System.Console.SetOut(output);
		try
		{
			Press();
			Host.RunFor(1f);
		}
		finally
		{
			System.Console.SetOut(console);
		}
		Assert.DoesNotContain("Error", output.ToString());
		Assert.True(Lit(lit));
		Assert.Equal(1, HighlightCount());
	}

	[Fact]
	public void ButtonsAndChapterCardsListenToTheControllerOnlyWhileTheyAreThere()
	{
		OpenChapters();
		ChapterSelector cards = Object.FindObjectOfType<ChapterSelector>();
		GameObject start = GameObject.Find("button_start(Clone)");
		ClickableObject button = start.GetComponent<ClickableObject>();
		start.SetActive(false);
		start.SetActive(true);
		Assert.Equal(1, Listeners("OnConsoleModeActivated", button));
		Assert.Equal(1, Listeners("OnConsoleModeDeactivated", button));
		Assert.Equal(1, Listeners("OnMenuButtonSelected", cards));

		ClickableObject.ExecuteCommands("level=pc_title");
		Host.RunFor(1.5f);
		Assert.Equal(0, Listeners("OnConsoleModeActivated", button) + Listeners("OnConsoleModeDeactivated", button));
		Assert.Equal(0, Listeners("OnMenuButtonSelected", cards));
	}

	[Fact]
	public void StickMovesTheMenuHighlightAndTheChapterCardsFollow()
	{
		// A first start: chapter one's card with its start button, then the card of episode two.
		OpenChapters();
		Transform chapterCard = GameObject.Find("button_start(Clone)").transform.parent;
		Transform episodeCard = GameObject.Find("button_episode_card").transform.parent;

		Press("joystick button 1");
		Host.RunFor(1f);
		Assert.True(Lit("button_start(Clone)"));
		Assert.Equal(1, HighlightCount());

		Tilt(1f);
		Assert.True(Lit("button_episode_card"));
		Assert.Equal(1, HighlightCount());
		Assert.Equal(0f, episodeCard.localPosition.x, 1);

		Tilt(-1f);
		Assert.True(Lit("button_start(Clone)"));
		Assert.Equal(0f, chapterCard.localPosition.x, 1);

		// Mouse movement takes the highlight away.
		Host.SetMousePosition(new Vector3(10, 10, 0));
		Host.RunFor(1f);
		Assert.Equal(UserInteractionType.MOUSE, Game.CurrentUserInteraction);
		Assert.Equal(0, HighlightCount());
	}

	[Fact]
	public void ButtonClicksTheHighlightedMenuButton()
	{
		// The press that switches to console mode only shows the highlight.
		OpenChapters();
		Press();
		Host.RunFor(1f);
		Assert.Equal("ep1_chapters", CurrentScreen());
		Press();
		Host.RunFor(3f);
		Assert.Equal("level_01", Camera.main.GetComponent<LevelManager>().GetCurLevel());
	}

	[Fact]
	public void ChapterButtonRegistersOnlyTheButtonsItShows()
	{
		// A chapter button of the PC chapter list on the help screen (which has no console buttons of its own):
		// the chapter button in the middle, its start button left and its continue button right.
		StartGame();
		Scenes.Click("button_help");
		Host.RunFor(1.5f);
		GameObject root = new GameObject("chapter_pc");
		root.SetActive(false);
		GameObject chapter = Scenes.Box("chapter", root.transform, 0, -16, 4, 2, true);
		GameObject start = Scenes.Box("start", root.transform, -10, -16, 4, 2, true);
		GameObject resume = Scenes.Box("resume", root.transform, 10, -16, 4, 2, true);
		ChapterSelectorButtonPC pc = root.AddComponent<ChapterSelectorButtonPC>();
		SetField(pc, "button", chapter.AddComponent<ClickableGenericButton>());
		SetField(pc, "startButton", start.AddComponent<ClickableStartChapter>());
		SetField(pc, "continueButton", resume.AddComponent<ClickableGenericButton>());
		foreach (GameObject button in new GameObject[] { chapter, start, resume })
		{
			button.AddComponent<ConsoleButton>();
		}
		root.SetActive(true);
		Host.Frame();

		// Hidden at first, after the buttons' own Start: only the chapter button can be reached.
		Press("joystick button 1");
		Host.RunFor(1f);
		Assert.True(Lit("chapter"));
		Tilt(-1f);
		Tilt(1f);
		Assert.True(Lit("chapter"));
		Assert.Equal(1, HighlightCount());

		// Shown: the start button is highlighted and the chapter button no longer reached.
		pc.ActivateButtons();
		Host.RunFor(1f);
		Assert.True(Lit("start"));
		Tilt(1f);
		Assert.True(Lit("start"));
		Assert.Equal(1, HighlightCount());

		pc.DeactivateButtons();
		Tilt(1f);
		Assert.True(Lit("chapter"));
	}

	private static void SetField(object target, string name, object value)
	{
		target.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(target, value);
	}
}
