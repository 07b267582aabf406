/*
 * Drives the menus from end to end. Each test boots the game through GameTest, feeds input with
 * Scenes and Host, advances simulated time so screen transitions finish, and checks the current
 * screen, PlayerPrefs and scene objects. The constructor redirects console output into a
 * synchronized buffer, and Dispose restores it and clears NEWS_URL and LOGIN_URL. Helpers build
 * components on inactive objects and set their private fields by reflection before activation. The
 * network tests run Server.Main on a background thread on a free loopback port and poll with
 * WaitFor.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	/// <summary>
	/// Field initializers run before the constructor body, so this holds the real writer from
	/// before the redirect, and Dispose can put it back.
	/// </summary>
	private readonly TextWriter console = Console.Out;
	/// <summary>
	/// Wrapped in TextWriter.Synchronized in the constructor because the server thread writes to
	/// the console while the test thread reads the buffer.
	/// </summary>
	private readonly StringWriter output = new StringWriter();

	[Fact]
	public void FirstStartOpensTheLanguageScreenThenTheTitleOnceChosenAndTheChaptersInEnglish()
	{
		StartGame(languageChosen: false);
		Assert.Equal("language_select", CurrentScreen());

		Scenes.Click("german");
		Host.RunFor(1.5f);
		Assert.Equal("pc_title", CurrentScreen());
		Assert.Equal("GERMAN", PlayerPrefs.GetString(PersistentData.LANGUAGE));

		// German has no chapters file of its own.
		Scenes.Click("button_play");
		Host.RunFor(1.5f);
		Assert.Equal("The Note", Text("chapter_1/title"));
	}

	[Fact]
	public void PadLeavesTheTitleByItsButtons()
	{
		StartGame();
		// Each press is held for one frame and then released for a second, so the title sees two
		// separate presses rather than one long hold.
		for (int i = 0; i < 2; i++)
		{
			Host.SetButton("joystick button 0", true);
			Host.Frame();
			Host.SetButton("joystick button 0", false);
			Host.RunFor(1f);
		}
		Assert.NotEqual("pc_title", CurrentScreen());
	}

	[Theory]
	[InlineData(true, "ep1_chapters")]
	[InlineData(false, "language_select")]
	public void BootOpensTheSavedMenuSceneOnceAndBackLeavesTheLanguageScreenOnlyWithALanguage(bool chosen, string afterBack)
	{
		// A saved MenuScene makes boot open that screen and then clear the key, so a second boot
		// would go to the normal start screen.
		PlayerPrefs.SetString("MenuScene", "language_select");
		StartGame(chosen);
		Assert.Equal("language_select", CurrentScreen());
		Assert.Equal(string.Empty, PlayerPrefs.GetString("MenuScene"));

		Back();
		Assert.Equal(afterBack, CurrentScreen());
	}

	[Fact]
	public void EscapeGoesBackByTheScreenMapAndQuitsFromTheTitle()
	{
		OpenChapters();
		Back();
		Assert.Equal("pc_title", CurrentScreen());
		Scenes.Click("button_help");
		Host.RunFor(1.5f);
		Assert.Equal("help", CurrentScreen());
		Back();
		Assert.Equal("pc_chapters", CurrentScreen());
		// From help, Back returns to the chapters list, not the title. The next Back reaches the
		// title without quitting, and Back on the title requests quit.
		Back();
		Assert.False(Host.QuitRequested);
		Back();
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void PressesComeNoFasterThanTheClickDelay()
	{
		StartGame();
		int clicks = 0;
		Scenes.Box("counter", null, 20, 0, 4, 4, true).AddComponent<ClickableGenericButton>().onClickedCallback = () => clicks++;

		// Two clicks at once register as one press, and the later single click raises the count to
		// two.
		Scenes.Click("counter", twice: true);
		Assert.Equal(1, clicks);
		Scenes.Click("counter");
		Assert.Equal(2, clicks);
	}

	[Fact]
	public void ChapterCardsShowTheUnlockedChaptersAndTheEpisodeTwoCardAndAreRebuiltOnUnlock()
	{
		Open("ep1_chapters");
		Assert.Equal(new[] { "The Note: button_start(Clone)", "Episode Two: button_episode_card" }, Cards());

		// Rebuilt in German, which has no chapters file of its own.
		Game.SetSelectedLanguage(GameLanguage.GERMAN);
		// A single frame is enough for the selector to rebuild its cards with chapters two and
		// three.
		ClickableObject.ExecuteCommands("unlock=3");
		Host.Frame();
		Assert.Equal(new[] { "The Note: button_start(Clone)", "The Workshop: button_start(Clone)", "Yesterday: button_start(Clone)", "Episode Two: button_episode_card" }, Cards());
	}

	[Fact]
	public void AFarsiTitleOnThePcListIsTheSameTextAsOnItsChapterCard()
	{
		// The test's chapters_fa.txt holds chapter one in Farsi.
		PlayerPrefs.SetString(PersistentData.LANGUAGE, "FARSI");
		StartGame(languageChosen: false);
		Scenes.Click("button_play");
		Host.RunFor(1.5f);
		string listed = Text("chapter_1/title");
		ClickableObject.ExecuteCommands("level=ep1_chapters");
		Host.RunFor(1.5f);
		Assert.Equal(listed, GameObject.Find("chapter_selector").transform.GetChild(0).Find("title").GetComponent<TextMesh>().text);
		// The shown title has to differ from the raw string, and both screens have to show the
		// same text.
		Assert.NotEqual("یادداشت", listed);
	}

	[Fact]
	public void StartingAChapterOfThePcListOpensItsLevelAndTheTitlesContinueGoesOnWhereItWasLeft()
	{
		StartGame();
		Assert.Null(GameObject.Find("button_continue"));
		OpenChapters();
		// The state is back at DEFAULT after the chapter starts, which shows that starting chapter
		// one resets saved object states.
		PersistentData.SetState("poster", PersistentData.State.DISABLED);

		// The first click on the chapter entry reveals its start button, and the second click
		// starts the chapter.
		Scenes.Click("chapter_1/button");
		Scenes.Click("chapter_1/button_start");
		Host.RunFor(2f);
		Assert.Equal("level_01", Camera.main.GetComponent<LevelManager>().GetCurLevel());
		Assert.Equal(PersistentData.State.DEFAULT, PersistentData.GetState("poster"));
		Assert.Equal(1, PlayerPrefs.GetInt(PersistentData.CURRENT_CHAPTER));
		Assert.Equal((int)WarpController.GameTime.PRESENT, PlayerPrefs.GetInt(PersistentData.GAME_TIME));
		ClickableObject.ExecuteCommands("level=level_02");
		Host.RunFor(2f);

		// The second boot has a continue button, and it resumes at level_02. That shows a level
		// change saves the current level.
		StartGame();
		Scenes.Click("button_continue");
		Host.RunFor(2f);
		Assert.Equal("level_02", Camera.main.GetComponent<LevelManager>().GetCurLevel());
	}

	[Theory]
	[InlineData(0, "chapter_1 chapter_2 chapter_3 chapter_credits")]
	[InlineData(1, "chapter_1 chapter_2 chapter_3 chapter_4 chapter_5 chapter_6 chapter_credits")]
	public void PcChapterListShowsTheUnlockedChaptersAndEpisodeTwosOnlyWhileItIsUnlocked(int episodeTwo, string entries)
	{
		PlayerPrefs.SetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS, 3);
		PlayerPrefs.SetInt(PersistentData.EPISODE_TWO_UNLOCKED, episodeTwo);
		OpenChapters();
		// With three chapters unlocked, the list goes 1 to 3 plus credits. Unlocking episode two
		// adds chapters 4 to 6 before the credits entry.
		Assert.Equal(entries, string.Join(" ", GameObject.Find("chapter_list").transform.Cast<Transform>().Select(c => c.name)));
	}

	[Fact]
	public void PcChapterListShowsTheClickedChaptersButtonsOnlyAndItsCreditsEntryOpensCredits()
	{
		PlayerPrefs.SetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS, 2);
		PlayerPrefs.SetInt(PersistentData.CURRENT_CHAPTER, 2);
		OpenChapters();
		// A part counts as shown only if its renderer is enabled and its x scale is above zero,
		// because a hidden line keeps its renderer but is scaled to nothing.
		Func<string, string> shown = chapter => string.Join(" ", new[] { "button_start", "button_continue", "line" }
			.Where(part => GameObject.Find(chapter + "/" + part).GetComponent<Renderer>().enabled && GameObject.Find(chapter + "/" + part).transform.localScale.x > 0));
		// Takes the first word of each button's material name. Chapter 1 is "normal", and chapter
		// 2 is "current" because CURRENT_CHAPTER is 2.
		Assert.Equal(new[] { "normal", "current" }, new[] { 1, 2 }.Select(n => GameObject.Find("chapter_" + n + "/button").GetComponent<Renderer>().sharedMaterial.name.Split(' ')[0]));

		Scenes.Click("chapter_2/button");
		Host.RunFor(1f);
		Assert.Equal("button_start button_continue line", shown("chapter_2"));
		Scenes.Click("chapter_1/button");
		Host.RunFor(1f);
		Assert.Equal("button_start line", shown("chapter_1"));
		// Clicking chapter one hides every part of the chapter shown before it.
		Assert.Equal(string.Empty, shown("chapter_2"));

		Scenes.Click("chapter_credits/button");
		Host.RunFor(1.5f);
		Assert.Equal("credits", CurrentScreen());
	}

	[Fact]
	public void ThePlayedChapterHasRestartAndContinueAndRestartSavesItsChapterLevelAndTime()
	{
		PlayerPrefs.SetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS, 3);
		PlayerPrefs.SetInt(PersistentData.CURRENT_CHAPTER, 3);
		PlayerPrefs.SetInt(PersistentData.GAME_TIME, (int)WarpController.GameTime.PRESENT);
		Open("ep1_chapters");
		Assert.Equal("The Note: button_start(Clone)", Cards()[0]);
		Assert.Equal("Yesterday: button_restart button_continue(Clone)", Cards()[2]);

		Scenes.Click("button_restart");
		Host.RunFor(1f);
		Assert.Equal(3, PlayerPrefs.GetInt(PersistentData.CURRENT_CHAPTER));
		Assert.Equal("level_03", PlayerPrefs.GetString(PersistentData.CURRENT_LEVEL));
		// GAME_TIME was PRESENT before the restart and is PAST afterwards, so the restart writes
		// chapter three's starting time, not the saved one.
		Assert.Equal((int)WarpController.GameTime.PAST, PlayerPrefs.GetInt(PersistentData.GAME_TIME));
	}

	[Theory]
	[InlineData(false, "ep2_title")]
	[InlineData(true, "ep2_chapters")]
	public void DraggingTheCardsSnapsToTheEpisodeCardThatOpensEpisodeTwo(bool unlocked, string screen)
	{
		PlayerPrefs.SetInt(PersistentData.EPISODE_TWO_UNLOCKED, unlocked ? 1 : 0);
		Open("ep1_chapters");
		Transform selector = GameObject.Find("chapter_selector").transform;
		// The episode card is always the selector's last child.
		Transform episodeCard = selector.GetChild(selector.childCount - 1);
		// Dragged to the left, the next card comes in from the right.
		Assert.True(episodeCard.position.x > 10f);
		// A drag of -600 pixels from the world point (20, 10, 0), followed by settling, leaves the
		// episode card centred at x = 0 to one decimal place.
		Drag(new Vector3(20, 10, 0), -600);
		Assert.Equal(0f, episodeCard.position.x, 1);

		Scenes.Click("button_episode_card");
		Host.RunFor(1f);
		// The same card leads to ep2_title while episode two is locked and to ep2_chapters once it
		// is unlocked.
		Assert.Equal(screen, CurrentScreen());
	}

	[Fact]
	public void HelpShowsItsCardsAndSnapsToOneAfterADrag()
	{
		// German has no help cards file of its own.
		StartGame();
		Game.SetSelectedLanguage(GameLanguage.GERMAN);
		Scenes.Click("button_help");
		Host.RunFor(1.5f);
		Transform selector = GameObject.Find("help_selector").transform;
		Assert.Equal(5, selector.childCount);
		Assert.StartsWith("Click the ground", selector.GetChild(0).Find("description").GetComponent<TextMesh>().text);

		// Cards sit 0.55 apart; snapped, the centred one is at 1.2.
		Drag(Vector3.zero, -30);
		// Turns each card's x offset into card steps. For example, a card at 0.65 gives (0.65 -
		// 1.2) / 0.55 = -1.
		float[] cards = selector.Cast<Transform>().Select(c => (c.localPosition.x - 1.2f) / 0.55f).ToArray();
		// Every step must be whole to two decimals, which means every card has snapped onto the
		// 0.55 grid.
		Assert.All(cards, x => Assert.Equal(0f, x - Mathf.Round(x), 2));
		// The first card is no longer at step 0, so the -30 pixel drag moved the selection off it.
		Assert.True(Mathf.Abs(cards[0]) > 0.5f);
	}

	[Fact]
	public void SplashImagesShowEachForItsTimeThenLoadTheNextScene()
	{
		StartGame();
		Host.RegisterScene("splash", () =>
		{
			new GameObject("fade", typeof(FadeController));
			// SplashImages is a non-public nested type, so both the lookup and
			// CreateInstance(type, true) must allow non-public members.
			Type type = typeof(ShowSplashImages).GetNestedType("SplashImages", BindingFlags.NonPublic);
			Array images = Array.CreateInstance(type, 2);
			for (int i = 0; i < 2; i++)
			{
				images.SetValue(Activator.CreateInstance(type, true), i);
				Set(images.GetValue(i), "image", Mat("logo" + i));
				Set(images.GetValue(i), "displayDuration", 1f);
			}
			// The images array is set while the object is still building in the scene callback,
			// before the scene runs its first frame.
			Set(new GameObject("splash", typeof(MeshRenderer)).AddComponent<ShowSplashImages>(), "imagesToShow", images);
		});
		UnityEngine.SceneManagement.SceneManager.LoadScene("splash");
		Host.RunFor(0.5f);
		Assert.Equal("logo0", GameObject.Find("splash").GetComponent<Renderer>().sharedMaterial.name);
		Host.RunFor(1.2f);
		Assert.Equal("logo1", GameObject.Find("splash").GetComponent<Renderer>().sharedMaterial.name);
		// At 0.5 s logo0 shows and at 1.7 s logo1 shows. After both one-second images the splash
		// object is gone and the title is loaded.
		Host.RunFor(3f);
		Assert.Null(GameObject.Find("splash"));
		Assert.Equal("pc_title", CurrentScreen());
	}

	[Fact]
	public void ParameterCheckerTakesItsActionOnlyWhenItsCheckHolds()
	{
		StartGame();
		bool clicked = false;
		ClickableGenericButton target = Scenes.Box("target", null, 20, 0, 4, 4, true).AddComponent<ClickableGenericButton>();
		target.onClickedCallback = () => clicked = true;
		Material gold = Mat("gold");

		// Checker takes extra arguments as field name and value pairs. String values for enum
		// fields are parsed by Set, and other values are assigned as they are.
		TextMesh changed = Checker("ON_PC", "CHANGE_TEXT", "textToSet", "changed").GetComponent<TextMesh>();
		TextMesh kept = Checker("NOT_ON_PC", "CHANGE_TEXT", "textToSet", "changed").GetComponent<TextMesh>();
		Renderer hidden = Checker("ON_EPISODE_TWO_LOCKED", "DISABLE_RENDERER").GetComponent<Renderer>();
		Renderer painted = Checker("IS_CURRENT_LANGUAGE", "ASSIGN_MATERIAL", "matToSet", gold, "languageToCheck", "ENGLISH").GetComponent<Renderer>();
		GameObject destroyed = Checker("ON_DOLBY_UNAVAILABLE", "DESTROY_GAMEOBJECT");
		Checker("CHAPTER_SELECT_PC", "CLICK_OBJECT", "objToClick", target);
		Checker("ON_EPISODE_TWO_LOCKED", "GO_TO_SCENE", "goToScene", "help");
		// The time lets every checker act and lets the GO_TO_SCENE transition to help finish.
		Host.RunFor(1.5f);

		Assert.Equal("changed", changed.text);
		Assert.Equal(string.Empty, kept.text);
		Assert.False(hidden.enabled);
		Assert.Same(gold, painted.sharedMaterial);
		// A destroyed UnityEngine.Object compares as false, so this passes once the checker has
		// destroyed its own object.
		Assert.False(destroyed);
		Assert.True(clicked);
		Assert.Equal("help", CurrentScreen());
	}

	[Theory]
	[InlineData(false, "unpurchased")]
	[InlineData(true, "purchased")]
	public void PreOrderButtonShowsPurchasedMaterialsOnceEpisodeTwoIsUnlocked(bool unlocked, string materials)
	{
		PlayerPrefs.SetInt(PersistentData.EPISODE_TWO_UNLOCKED, unlocked ? 1 : 0);
		Open("ep2_title");
		foreach (Renderer part in GameObject.Find("preorder").GetComponentsInChildren<Renderer>())
		{
			// Each renderer's material name must be the prefix followed by that part's own object
			// name.
			Assert.Equal(materials + part.name, part.sharedMaterial.name);
		}
	}

	[Fact]
	public void PcChapterButtonShowsItsChapterHighlightAndButtons()
	{
		PlayerPrefs.SetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS, 2);
		PlayerPrefs.SetInt(PersistentData.CURRENT_CHAPTER, 2);
		StartGame();
		ChapterSelectorButtonPC pc = PcButton();
		// ChapterIndex counts from zero, so index 1 shows level number "2" and gives the start
		// button chapter number 2.
		pc.ChapterIndex = 1;
		pc.ChapterTitle = "The Workshop";
		Assert.Equal("2 The Workshop 2", Text("pc/levelNumberTM") + " " + Text("pc/chapterTitleTM") + " " + pc.StartButton.chapterNumber);

		Transform line = GameObject.Find("pc/line").transform;
		Renderer circle = GameObject.Find("pc/circle").GetComponent<Renderer>();
		// Gives line scale and circle visibility in tenths. With all speeds at 1, showing grows
		// the line first and then the circle, and hiding shrinks the circle first and then the
		// line.
		Func<string> tenths = () => Mathf.RoundToInt(line.localScale.x * 10) + " " + Mathf.RoundToInt(circle.material.GetFloat("_PercentageVisible") * 10);
		pc.ShowLineAndCircle();
		Host.RunFor(0.5f);
		Assert.Equal("5 0", tenths());
		Host.RunFor(1f);
		// At 1.5 s the line finished its 1 s growth at 1.0 s and the circle is half way, so the
		// result is "10 5".
		Assert.Equal("10 5", tenths());
		Host.RunFor(1f);
		pc.HideLineAndCircle();
		Host.RunFor(0.5f);
		Assert.Equal("10 5", tenths());
		Host.RunFor(1f);
		// The circle was full at 2.5 s. Hiding halves it in 0.5 s and empties it at 1.0 s, and by
		// 1.5 s the line is half shrunk.
		Assert.Equal("5 0", tenths());

		// The continue button only for the current chapter once played.
		Collider start = pc.StartButton.GetComponent<Collider>(), resume = pc.ContinueButton.GetComponent<Collider>();
		Assert.False(start.enabled || resume.enabled);
		pc.ActivateButtons();
		// Index 1 is chapter 2, which equals CURRENT_CHAPTER, so the continue button is enabled as
		// well.
		Assert.True(start.enabled && resume.enabled);
		pc.DeactivateButtons();
		pc.ChapterIndex = 0;
		pc.ActivateButtons();
		Assert.True(start.enabled && !resume.enabled);

		ChapterSelectorButtonPC heard = null;
		pc.onClicked = b => heard = b;
		pc.SetAsCurrentChapter();
		Scenes.Click("pc/button");
		Assert.Same(pc, heard);
		// SetAsCurrentChapter swaps in the current material, and a click on the button passes the
		// button object itself to onClicked.
		Assert.StartsWith("current", pc.Button.GetComponent<Renderer>().sharedMaterial.name);

		// Hidden and shown again, its button reaches the listener that subscribes again.
		pc.gameObject.SetActive(false);
		pc.gameObject.SetActive(true);
		heard = null;
		pc.onClicked = b => heard = b;
		Scenes.Click("pc/button");
		Assert.Same(pc, heard);
	}

	[Theory]
	[InlineData(true, "Chapter six is out", "OpenURL: http://news.example/six")]
	[InlineData(false, "", "News request failed")]
	public void NewsShowsTheFeedTextAndAClickOpensItsLinkOrNothingWithoutTheServer(bool serverUp, string text, string printed)
	{
		// When the server is down, the address points at a free port where nothing listens, so the
		// news request fails.
		Environment.SetEnvironmentVariable("NEWS_URL", (serverUp ? StartServer() : "http://127.0.0.1:" + FreePort()) + "/news");
		StartGame();
		// The test treats the news object gaining a BoxCollider as the sign that the request has
		// been handled, whether it succeeded or failed.
		WaitFor(() => GameObject.Find("news").GetComponent<BoxCollider>() != null);
		Assert.Equal(text, Text("news"));

		Scenes.Click("news");
		Assert.Contains(printed, output.ToString());
		// OpenURL is printed only when the feed gave a link.
		Assert.Equal(serverUp, output.ToString().Contains("OpenURL"));
	}

	[Fact]
	public void LoginSendsTheTypedEmailAndPasswordAndShowsTheRefusal()
	{
		// Episode two's title, where its locked card leads.
		Environment.SetEnvironmentVariable("LOGIN_URL", StartServer() + "/login?m=");
		Open("ep2_title");
		ClickableObject other = GameObject.Find("button_play").GetComponent<ClickableObject>();
		Renderer fail = GameObject.Find("login/login_fail").GetComponent<Renderer>();

		Scenes.Click("button_open_login");
		// While the login is open, other clickables such as the play button are disabled.
		Assert.True(other.disabled);
		Scenes.Click("email_textfield");
		Host.TypeText("Joe@Mail.example");
		Scenes.Click("password_textfield");
		Host.TypeText("secret");
		Host.Frame();
		// The password field shows one asterisk per typed character.
		Assert.Equal("******", Text("login/password_textfield"));
		Scenes.Click("button_login");
		WaitFor(() => fail.enabled);

		Scenes.Click("password_textfield");
		// Six backspaces erase all six characters, so the second try sends an empty password.
		Host.TypeText("\b\b\b\b\b\b");
		Host.Frame();
		Assert.Equal(string.Empty, Text("login/password_textfield"));
		Scenes.Click("button_login");
		WaitFor(() => fail.enabled);

		// What reached the stand-in server (it prints each request): email and password of each try.
		List<string> sent = new List<string>();
		foreach (string line in output.ToString().Split('\n'))
		{
			int at = line.IndexOf("/login?m=");
			if (at >= 0)
			{
				// Takes the query value after "/login?m=", which is nine characters, up to the
				// next '&' or space, then decrypts it and splits it on ';'. Field 0 is the email
				// and field 2 is the password.
				string[] message = Encryption.Decrypt(line.Substring(at + 9).Split('&', ' ')[0]).Split(';');
				sent.Add(message[0] + ";" + message[2]);
			}
		}
		// The email arrives in lower case even though it was typed in mixed case, and the empty
		// password is still sent.
		Assert.Equal(new[] { "joe@mail.example;secret", "joe@mail.example;" }, sent);
		Assert.False(Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));

		Scenes.Click("button_close_login");
		// Closing the login hides the failure message and enables the other buttons again.
		Assert.False(fail.enabled || other.disabled);

		// Hidden and shown again, the login's buttons still answer.
		GameObject login = GameObject.Find("login");
		login.SetActive(false);
		login.SetActive(true);
		Scenes.Click("button_open_login");
		Assert.True(other.disabled);
	}

	[Fact]
	public void MaxTextWidthWrapsItsTextAtTheWidth()
	{
		GameObject go = Inactive("wrapped");
		TextMesh text = go.AddComponent<TextMesh>();
		text.fontSize = 10;
		text.text = "aaaa bbbb cccc";
		Set(go.AddComponent<MaxTextWidth>(), "maxWidth", 3f);
		// Activated only after maxWidth is set, so the component starts with that value, and one
		// frame applies the wrapping.
		go.SetActive(true);
		Host.Frame();
		// A letter and a space are 6 wide: two words with the space between them (54) pass the limit (3 x 16.6).
		Assert.Equal("aaaa \nbbbb \ncccc \n", text.text);
	}

	[Fact]
	public void IntroScrollingMovesObjectsRightAndWrapsThemPastTheMargin()
	{
		GameObject cloud = Scenes.Box("cloud", null, 50, 0, 1, 1, false);
		IntroScrolling scrolling = Inactive("intro").AddComponent<IntroScrolling>();
		scrolling.scrollingObjects = new[] { cloud };
		scrolling.scrollingSpeed = new[] { 1f };
		scrolling.gameObject.SetActive(true);
		Host.Frames(3, Time.fixedDeltaTime);
		// Speed 1 moves the cloud one unit per fixed step, so three steps take it from 50 to 53.
		Assert.Equal(53f, cloud.transform.position.x, 3);
		Host.Frame(Time.fixedDeltaTime);
		// On the fourth step the cloud passes the margin and wraps to 50 - 150.5 = -100.5.
		Assert.Equal(50f - 150.5f, cloud.transform.position.x, 3);
	}

	public MenuTests()
	{
		// xUnit creates a new instance for each test, so every test starts with an empty output
		// buffer.
		Console.SetOut(TextWriter.Synchronized(output));
	}

	public override void Dispose()
	{
		Console.SetOut(console);
		// Clearing the URLs keeps later tests from reaching a server started by this one.
		Environment.SetEnvironmentVariable("NEWS_URL", null);
		Environment.SetEnvironmentVariable("LOGIN_URL", null);
		base.Dispose();
	}

	// ---------------------------------------------------------------- helpers

	private static void Back()
	{
		// The extra time lets the screen transition that Escape triggers complete before the
		// caller asserts.
		Scenes.Key(KeyCode.Escape);
		Host.RunFor(1.5f);
	}

	private void OpenChapters()
	{
		StartGame();
		Scenes.Click("button_play");
		Host.RunFor(1.5f);
		Assert.Equal("pc_chapters", CurrentScreen());
	}

	// A screen the title does not lead to in the PC build, opened by the game's own script command.
	private void Open(string screen)
	{
		StartGame();
		ClickableObject.ExecuteCommands("level=" + screen);
		Host.RunFor(1.5f);
		Assert.Equal(screen, CurrentScreen());
	}

	// The cards of the chapters screen in order: "title: its buttons".
	private static List<string> Cards()
	{
		List<string> cards = new List<string>();
		foreach (Transform card in GameObject.Find("chapter_selector").transform)
		{
			// Only children named "button_..." are listed, which leaves out the card's title.
			IEnumerable<string> buttons = card.Cast<Transform>().Select(c => c.name).Where(n => n.StartsWith("button_"));
			cards.Add(card.Find("title").GetComponent<TextMesh>().text + ": " + string.Join(" ", buttons));
		}
		return cards;
	}

	// Presses at a world point, moves the pointer by dx pixels, releases and lets the cards settle.
	private static void Drag(Vector3 world, float dx)
	{
		Vector3 at = Camera.main.WorldToScreenPoint(world);
		Host.SetMousePosition(at);
		Host.SetMouseButton(0, true);
		// One frame with the button held at the start point registers the press there before the
		// pointer moves.
		Host.Frame();
		Host.SetMousePosition(at + new Vector3(dx, 0, 0));
		Host.Frame();
		Host.SetMouseButton(0, false);
		// Three seconds after release give the cards time to snap.
		Host.RunFor(3f);
	}

	// An object kept inactive until its scripts' private fields are set, as a scene file has them before Awake.
	private static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	private static Material Mat(string name)
	{
		return new Material { name = name };
	}

	private static void Set(object target, string field, object value)
	{
		FieldInfo info = null;
		// Walks up the base types so private fields declared in a base class are found. If no type
		// declares the field, the loop reaches a null type and throws.
		for (Type type = target.GetType(); info == null; type = type.BaseType)
		{
			info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		}
		// Enum fields accept their member name as a string, for example "ON_PC" for
		// parameterToCheck.
		info.SetValue(target, value is string name && info.FieldType.IsEnum ? Enum.Parse(info.FieldType, name) : value);
	}

	private static GameObject Checker(string check, string action, params object[] fields)
	{
		GameObject go = Inactive(check + "_" + action);
		// The TextMesh gives the CHANGE_TEXT action a text to write.
		go.AddComponent<TextMesh>();
		ParameterChecker checker = go.AddComponent<ParameterChecker>();
		Set(checker, "parameterToCheck", check);
		Set(checker, "actionToTake", action);
		for (int i = 0; i < fields.Length; i += 2)
		{
			Set(checker, (string)fields[i], fields[i + 1]);
		}
		// The checker is activated only after the check, the action and the extra fields are set.
		go.SetActive(true);
		return go;
	}

	// A PC chapter button "pc" with its parts named as its fields.
	private static ChapterSelectorButtonPC PcButton()
	{
		GameObject root = Inactive("pc");
		ChapterSelectorButtonPC pc = root.AddComponent<ChapterSelectorButtonPC>();
		foreach (string part in new[] { "levelNumberTM", "chapterTitleTM", "line", "circle" })
		{
			GameObject go = Scenes.Box(part, root.transform, 0, 0, 1, 1, false);
			// Text parts get a TextMesh and the line and circle get their Transform, each set in
			// the field of the same name.
			Set(pc, part, part.EndsWith("TM") ? go.AddComponent<TextMesh>() : go.transform);
		}
		// The line starts with zero x scale, so showing it grows it from nothing.
		pc.transform.Find("line").localScale = new Vector3(0, 1, 1);
		string[] buttons = { "button", "startButton", "continueButton" };
		for (int i = 0; i < 3; i++)
		{
			// The three buttons are stacked at y = 8, 4 and 0.
			GameObject button = Scenes.Box(buttons[i], root.transform, 20, 8 - 4 * i, 4, 2, true);
			button.AddComponent<ConsoleButton>();
			// Only the middle button, startButton, is a ClickableStartChapter. The other two are
			// generic buttons.
			Set(pc, buttons[i], button.AddComponent(i == 1 ? typeof(ClickableStartChapter) : typeof(ClickableGenericButton)));
		}
		foreach (string speed in new[] { "showLineSpeed", "showCircleSpeed", "hideLineSpeed", "hideCircleSpeed" })
		{
			Set(pc, speed, 1f);
		}
		Set(pc, "normalButtonMat", Mat("normal"));
		Set(pc, "currentButtonMat", Mat("current"));
		root.SetActive(true);
		// One frame lets the button initialize before the test reads its texts.
		Host.Frame();
		return pc;
	}

	private static int FreePort()
	{
		// Binding to port 0 makes the system pick a free loopback port, and it is released for the
		// caller to use.
		TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	// Starts the stand-in server in this process with a one-item news feed; gives its address once it says it listens.
	private string StartServer()
	{
		int port = FreePort();
		string news = Path.Combine(dataFolder, "news.xml");
		File.WriteAllText(news, "<news><item><text>Chapter six is out</text><link>http://news.example/six</link></item></news>");
		// A background thread does not keep the test process alive. The server is started with a
		// port, the news file and a 300-second limit.
		new Thread(() => Server.Main(new[] { "--port", port.ToString(), "--news", news, "--seconds", "300" })) { IsBackground = true }.Start();
		string address = "http://127.0.0.1:" + port;
		// The server's listening message in the captured console output tells the test it can send
		// requests.
		WaitFor(() => output.ToString().Contains("stand-in server on " + address));
		return address;
	}

	// Runs frames, sleeping a little for the real HTTP, until the condition holds (about five seconds at most).
	private static void WaitFor(Func<bool> condition)
	{
		// Runs at most 500 rounds of one frame and 10 ms of sleep, stopping early once the
		// condition holds.
		for (int i = 0; i < 500 && !condition(); i++)
		{
			Host.Frame();
			Thread.Sleep(10);
		}
		// Checked once more, so a condition that never came true fails the test.
		Assert.True(condition());
	}
}
