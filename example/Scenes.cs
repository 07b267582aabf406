// The scenes that Unity would load from the project's scene files, built in code for the engine stand-in:
// the boot scene, the menu screens, the game root and two small levels. Scenes are not written as files;
// each is registered with the host by name and built when the game loads it.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public const string BOOT = "game_start";
	public const string SPLASH = "splash";

	/// <summary>
	/// Registers every scene and loads the first one: the boot scene, or the splash that the game's first scene is.
	/// </summary>
	public static void Start(string first = BOOT)
	{
		Host.Reset();
		Host.SetScreen(1280, 720);
		Host.RegisterScene(SPLASH, Splash);
		Host.RegisterScene(BOOT, Boot);
		Host.RegisterScene("language_select", LanguageSelect);
		Host.RegisterScene(Game.PC_TITLE_SCENE, Title);
		Host.RegisterScene(Game.PC_CHAPTERS_SCENE, PcChapters);
		Host.RegisterScene(Game.EPISODES_SCENE, Episodes);
		foreach (Episode episode in new Episode[] { Episode.EPISODE_ONE, Episode.EPISODE_TWO })
		{
			Episode shown = episode;
			Host.RegisterScene(Game.episodes[episode].titleScene, () => EpisodeTitle(shown));
			Host.RegisterScene(Game.episodes[episode].chaptersScene, () => Chapters(shown));
		}
		Host.RegisterScene("help", Help);
		Host.RegisterScene("credits", Credits);
		Host.RegisterScene(Game.GAME_ROOT_SCENE_NAME, GameRoot);
		Host.RegisterScene("level_01", LevelOne);
		Host.RegisterScene("level_02", LevelTwo);
		SceneManager.LoadScene(first);
		Host.Frames(3);
	}

	// ---------------------------------------------------------------- boot and menus

	/// <summary>
	/// The splash: a camera with its fade and the splash images (blank placeholders); ShowSplashImages then loads
	/// the boot scene.
	/// </summary>
	private static void Splash()
	{
		GameObject camera = Camera("camera", null);
		Box("fade", camera.transform, 0, 0, 80, 50, false).AddComponent<FadeController>();
		GameObject images = Box("splash_images", null, 0, 0, 1, 1, false);
		ShowSplashImages splash = images.AddComponent<ShowSplashImages>();
		Type image = typeof(ShowSplashImages).GetNestedType("SplashImages", BindingFlags.NonPublic);
		string[] names = { "splash_logo_01", "splash_logo_02" };
		Array shown = Array.CreateInstance(image, names.Length);
		for (int i = 0; i < names.Length; i++)
		{
			object entry = Activator.CreateInstance(image, true);
			image.GetField("image").SetValue(entry, Resources.Load<Material>(names[i]));
			image.GetField("displayDuration").SetValue(entry, 1.5f);
			shown.SetValue(entry, i);
		}
		Set(splash, "imagesToShow", shown);
	}

	private static void Boot()
	{
		// The Game object comes first: MenuLevelManager's Start reads the language that Game's Start brings back.
		GameObject game = new GameObject("Game", typeof(Game));
		ConsoleController console = game.AddComponent<ConsoleController>();
		GameObject highlight = Box("highlight", null, 0, 0, 1, 1, false);
		highlight.AddComponent<ConsoleObjectHighlight>();
		console.highlightingPrefab = Host.MakePrefab(highlight);

		GameObject camera = Camera("camera", null);
		camera.AddComponent<MenuLevelManager>();
		camera.AddComponent<MusicController>();
		camera.AddComponent<MenuInputController>();
		camera.AddComponent<WarpController>();
		Box("fade", camera.transform, 0, 0, 80, 50, false).AddComponent<FadeController>();
		new GameObject("cursor", typeof(MeshRenderer), typeof(CursorController)).GetComponent<Renderer>().sharedMaterial = new Material();
	}

	private static void LanguageSelect()
	{
		GameObject level = new GameObject("level");
		Label("select_language", level.transform, 0, 12).AddComponent<StaticTextRetriever>();
		List<Game.LanguageInfo> languages = Game.GetAllLanguages();
		for (int i = 0; i < languages.Count; i++)
		{
			MenuButton<ClickableLanguageSelect>(languages[i].name.ToLower(), level.transform, -15 + 30 * (i / 8), 8 - 3 * (i % 8), languages[i].name).language = languages[i].language;
		}
	}

	private static void Title()
	{
		GameObject level = new GameObject("level");
		Parser(level.transform, 0);
		Label("title", level.transform, 0, 14).GetComponent<TextMesh>().text = "The Adventure";
		Caption(MenuButton<ClickableObject>("button_play", level.transform, 0, 6, null), "new_game");
		Caption(MenuButton<ClickableObject>("button_help", level.transform, 0, 2, null), "help");

		// The continue button stays only once a game was started; it opens the game root where it was left.
		ClickableContinueGame resume = MenuButton<ClickableContinueGame>("button_continue", level.transform, 0, 10, null);
		Caption(resume, "continue");
		resume.gameObject.AddComponent<MenuContinueButtonScript>();

		GameObject news = Box("news", level.transform, 0, -12, 1, 1, false);
		news.AddComponent<TextMesh>();
		news.AddComponent<NewsReader>();
	}

	/// <summary>
	/// The PC chapters screen: the list of chapter buttons. Each entry is a chapter button (number and title on it),
	/// then its line and circle and its start and continue buttons, which show once the chapter button is clicked.
	/// </summary>
	private static void PcChapters()
	{
		GameObject level = new GameObject("level");
		Parser(level.transform, 0);
		Label("chapters", level.transform, 0, 16).AddComponent<StaticTextRetriever>();

		GameObject entry = new GameObject("chapter");
		entry.transform.localPosition = new Vector3(0, 12, 0);
		ChapterSelectorButtonPC chapter = entry.AddComponent<ChapterSelectorButtonPC>();
		GameObject button = Box("button", entry.transform, -19, 0, 12, 2, true);
		button.AddComponent<ClickableGenericButton>();
		button.AddComponent<ConsoleButton>();
		Set(chapter, "button", button.GetComponent<ClickableGenericButton>());
		Set(chapter, "levelNumberTM", Label("number", entry.transform, -24, 0).GetComponent<TextMesh>());
		Set(chapter, "chapterTitleTM", Label("title", entry.transform, -18, 0).GetComponent<TextMesh>());
		GameObject line = Box("line", entry.transform, -9, 0, 6, 0.2f, false);
		line.transform.localScale = new Vector3(0, 1, 1);
		Set(chapter, "line", line.transform);
		Set(chapter, "circle", Box("circle", entry.transform, -4, 0, 2, 2, false).transform);
		Set(chapter, "startButton", MenuButton<ClickableStartChapter>("button_start", entry.transform, 2, 0, null));
		Set(chapter, "continueButton", MenuButton<ClickableContinueGame>("button_continue", entry.transform, 11, 0, null));
		Caption(chapter.StartButton, "new_game");
		Caption(chapter.ContinueButton, "continue");
		foreach (string speed in new string[] { "showLineSpeed", "showCircleSpeed", "hideLineSpeed", "hideCircleSpeed" })
		{
			Set(chapter, speed, 0.2f);
		}
		Set(chapter, "normalButtonMat", button.GetComponent<Renderer>().sharedMaterial = new Material { name = "normal" });
		Set(chapter, "currentButtonMat", new Material { name = "current" });
		Host.MakePrefab(entry);

		ChapterSelectorPC list = Child("chapter_list", level.transform).AddComponent<ChapterSelectorPC>();
		list.chapterButtonPrefab = entry;
		list.spacing = new Vector3(0, -2.5f, 0);
	}

	/// <summary>
	/// The chapter cards of an episode. The screen is seen mirrored (ChapterSelector lays its cards out at negative x in
	/// index order), so the next card lies to the right and a drag to the left brings it in.
	/// </summary>
	private static void Chapters(Episode episode)
	{
		GameObject level = new GameObject("level");
		Label("chapters", level.transform, 0, 16).AddComponent<StaticTextRetriever>();

		// Prefabs are made once their children are in place (MakePrefab takes the tree it is given).
		GameObject card = new GameObject("chapter_card");
		Box("image", card.transform, 0, 4, 8, 6, false);
		Box("card", card.transform, 0, 0, 12, 1, false).GetComponent<Renderer>().enabled = false;
		Label("title", card.transform, 0, 8);
		Label("description", card.transform, 0, -2);
		Host.MakePrefab(card);

		GameObject episodeCard = new GameObject("episode_card");
		Label("title", episodeCard.transform, 0, 8);
		Label("description", episodeCard.transform, 0, -2);
		// In front of the selector's collider (as the chapter buttons are), so a click reaches it.
		ClickableEpisodeSelect episodeButton = Button<ClickableEpisodeSelect>("button_episode_card", episodeCard.transform, 0, -8, null);
		episodeButton.transform.localPosition = new Vector3(0, -8, -1);
		// No ConsoleButton here: ChapterSelector adds the one it follows; a second would be what the stick finds.
		Host.MakePrefab(episodeCard);

		ChapterSelector selector = Box("chapter_selector", level.transform, 0, 0, 70, 30, true).AddComponent<ChapterSelector>();
		selector.episode = episode;
		selector.chapterPrefab = card;
		selector.chapterEpisodePrefab = episodeCard;
		selector.chapterStartButtonPrefab = ChapterButton("button_start", typeof(ClickableStartChapter), 0);
		selector.chapterRestartButtonPrefab = ChapterButton("button_restart", typeof(ClickableStartChapter), -3);
		selector.chapterContinueButtonPrefab = ChapterButton("button_continue", typeof(ClickableContinueGame), -6);
		// Mirrored once its children are in place (as a scene file has it): a child put under it later keeps its world scale.
		level.transform.localScale = new Vector3(-1, 1, 1);
	}

	private static GameObject ChapterButton(string name, Type clickable, float x)
	{
		GameObject button = Box(name, null, 0, -8, 5, 2, true);
		button.transform.localPosition = new Vector3(x, -8, -1);
		button.AddComponent(clickable);
		button.AddComponent<ConsoleButton>();
		return Host.MakePrefab(button);
	}

	/// <summary>
	/// The episodes screen: a card button for each episode, which opens its chapters (its title while it is locked).
	/// </summary>
	private static void Episodes()
	{
		GameObject level = new GameObject("level");
		foreach (Episode episode in new Episode[] { Episode.EPISODE_ONE, Episode.EPISODE_TWO })
		{
			Game.EpisodeInfo info = Game.episodes[episode];
			MenuButton<ClickableEpisodeSelect>("episode_" + info.episodeNumber, level.transform, -30 + 20 * info.episodeNumber, 0, info.name).episodeToLoad = episode;
		}
	}

	/// <summary>
	/// An episode's title screen: its name and a button to its chapters. Episode two's (where its locked card leads)
	/// also holds the pre-order button and the login popup that unlocks the episode.
	/// </summary>
	private static void EpisodeTitle(Episode episode)
	{
		GameObject level = new GameObject("level");
		Label("title", level.transform, 0, 14).GetComponent<TextMesh>().text = Game.episodes[episode].name;
		ClickableEpisodeSelect play = MenuButton<ClickableEpisodeSelect>("button_play", level.transform, 0, 6, null);
		play.episodeToLoad = episode;
		Caption(play, "chapters");
		if (episode == Episode.EPISODE_TWO)
		{
			PreOrder(level.transform);
			Login(level.transform, play);
		}
	}

	private static void PreOrder(Transform level)
	{
		PreOrderButton preOrder = Child("preorder", level).AddComponent<PreOrderButton>();
		preOrder.transform.localPosition = new Vector3(0, -6, 0);
		string[] parts = { "Left", "Middle", "Right" };
		for (int i = 0; i < parts.Length; i++)
		{
			Set(preOrder, parts[i].ToLower() + "Transform", Box(parts[i], preOrder.transform, -3 + 3 * i, 0, 3, 2, false).transform);
			Set(preOrder, "purchased" + parts[i], new Material { name = "purchased" + parts[i] });
			Set(preOrder, "unpurchased" + parts[i], new Material { name = "unpurchased" + parts[i] });
		}
	}

	/// <summary>
	/// The login popup: its open button on show, the rest shown once it is opened (the text fields are found by name).
	/// </summary>
	private static void Login(Transform level, ClickableObject covered)
	{
		LoginController login = Child("login", level).AddComponent<LoginController>();
		Transform popup = login.transform;
		Set(login, "openPopupButton", MenuButton<ClickableGenericButton>("button_open_login", popup, 0, 2, "Log in"));
		string[] fields = { "emailTitle", "emailTextField", "passTitle", "passTextField", "loginButton", "closePopupButton" };
		string[] names = { "email_title", "email_textfield", "password_title", "password_textfield", "button_login", "button_close_login" };
		string[] texts = { "E-mail", null, "Password", null, "Log in", "Close" };
		for (int i = 0; i < fields.Length; i++)
		{
			ClickableObject part = i == 1 || i == 3 ? Button<TextField>(names[i], popup, 22, 12 - 3 * i, texts[i])
				: i < 4 ? Button<ClickableObject>(names[i], popup, 22, 12 - 3 * i, texts[i])
				: MenuButton<ClickableGenericButton>(names[i], popup, 22, 12 - 3 * i, texts[i]);
			part.disabled = true;
			Set(login, fields[i], part);
		}
		ClickableObject tint = Box("tint", popup, 22, 4, 20, 24, false).AddComponent<ClickableObject>();
		tint.disabled = true;
		Set(login, "tintBackground", tint);
		GameObject success = Label("login_success", popup, 22, -8);
		success.GetComponent<TextMesh>().text = "Episode two is unlocked.";
		Set(login, "successTextMesh", success.GetComponent<TextMesh>());
		GameObject fail = Label("login_fail", popup, 22, -8);
		fail.GetComponent<TextMesh>().text = "The login failed.";
		Set(login, "failTextMesh", fail.GetComponent<TextMesh>());
		GameObject spinner = Box("login_spinner", popup, 22, -10, 2, 2, false);
		spinner.GetComponent<Renderer>().enabled = false;
		Set(login, "loginSpinner", spinner.transform);
		Set(login, "objectsToDeactivateOnOpenPopup", new ClickableObject[] { covered });
	}

	private static void Help()
	{
		GameObject level = new GameObject("level");
		GameObject icon = new GameObject("help_icon");
		Box("image", icon.transform, 0, 4, 8, 6, false);
		Label("description", icon.transform, 0, -2);
		Host.MakePrefab(icon);
		Box("help_selector", level.transform, 0, 0, 70, 30, true).AddComponent<HelpSelector>().iconPrefab = icon;
	}

	private static void Credits()
	{
		GameObject level = new GameObject("level");
		Child("credits_text", level.transform).AddComponent<DisplayText>().textAsset = Resources.Load<TextAsset>("credits");
	}

	// ---------------------------------------------------------------- the game

	/// <summary>
	/// The game root: the game camera with its controllers, the inventory bar, the dialog boxes and the hero
	/// prefab. Its CameraController loads the saved level.
	/// </summary>
	private static void GameRoot()
	{
		GameObject newcam = new GameObject("newcam");
		GameObject camera = Camera("camera", newcam.transform);
		LevelManager levels = camera.AddComponent<LevelManager>();
		camera.AddComponent<CameraController>();
		camera.AddComponent<CameraInput>();
		camera.AddComponent<WarpController>();
		camera.AddComponent<MusicController>();
		Box("fade", camera.transform, 0, 0, 80, 50, false).AddComponent<FadeController>();
		Dialog(camera.transform);

		ButtonsController buttons = new GameObject("buttons").AddComponent<ButtonsController>();
		buttons.transform.parent = camera.transform;
		buttons.transform.localPosition = new Vector3(-30, -17, 5);
		GameObject item = Box("item", null, 0, 0, 3, 3, true);
		Box("gfx", item.transform, 0, 0, 1, 1, false);
		Animation itemAnimation = item.AddComponent<Animation>();
		Clip(itemAnimation, "Inventory_item_wave", 0.5f);
		Clip(itemAnimation, "Inventory_item_timemachine_pulsate", 0.5f);
		item.AddComponent<InventoryItem>();
		buttons.itemPrefab = Host.MakePrefab(item);

		new GameObject("cursor", typeof(MeshRenderer), typeof(CursorController)).GetComponent<Renderer>().sharedMaterial = new Material();
		levels.heroPrefab = Host.MakePrefab(Hero());
	}

	private static GameObject Hero()
	{
		GameObject hero = new GameObject("hero");
		Box("shadow", hero.transform, 0, 0, 4, 1, false);
		Animation animation = hero.AddComponent<Animation>();
		foreach (string clip in new string[] { "joeIdle", "joeIdleSick", "joeWalk", "joeWalkSick", "joeRun", "joeTalk" })
		{
			Clip(animation, clip, 1f).wrapMode = WrapMode.Loop;
		}
		foreach (string clip in new string[] { "joePickupLow", "joePickupMedium", "joeInteractMedium", "joeLookMedium", "idleCombHair", "idleCombMustache" })
		{
			Clip(animation, clip, 0.5f);
		}
		// The hero's own material, which setherotexture changes and the levels' tinters tint.
		Box("body", hero.transform, 0, 4, 3, 8, false).GetComponent<Renderer>().sharedMaterial = Resources.Load<Material>("joeTextureMap");
		hero.AddComponent<HeroAnimation>();
		HeroController controller = hero.AddComponent<HeroController>();
		controller.walkSpeed = 0.3f;
		controller.runSpeed = 0.6f;
		controller.sickWalkSpeed = 0.1f;
		hero.AddComponent<HeroIdleAnimationsController>();
		return hero;
	}

	/// <summary>
	/// The dialog under the game camera: comment, dialogue and monologue boxes, the action line and the marker
	/// that the comment text wraps against.
	/// </summary>
	private static void Dialog(Transform camera)
	{
		GameObject dialog = new GameObject("dialog");
		dialog.transform.parent = camera;
		dialog.transform.localPosition = new Vector3(0, 0, 2);
		Label("commentbox", Child("commentBoxContainer", dialog.transform).transform, 30, 14);
		Transform dialogBox = Child("dialogBoxContainer", dialog.transform).transform;
		Box("background", dialogBox, 0, 10, 60, 10, false);
		Label("dialogbox", dialogBox, 0, 12);
		Button<ClickableGenericButton>("next", dialogBox, 25, 8, null);
		Box("npc", dialogBox, 25, 12, 4, 4, false);
		Box("joe", dialogBox, -25, 12, 4, 4, false);
		Transform monologBox = Child("monologBoxContainer", dialog.transform).transform;
		Box("background", monologBox, 0, 10, 60, 10, false);
		Label("monologbox", monologBox, 0, 12);
		Button<ClickableGenericButton>("next", monologBox, 25, 8, null);
		Label("actionbox", dialog.transform, 30, -12);
		Child("text_split_marker", camera).transform.localPosition = new Vector3(-30, 0, 0);
		dialog.AddComponent<DialogController>();
		dialogBox.gameObject.SetActive(false);
		monologBox.gameObject.SetActive(false);
	}

	/// <summary>
	/// level_01: the spawn point, things to look at and use, and a door to level_02.
	/// </summary>
	private static void LevelOne()
	{
		GameObject level = Level(1);
		Thing<ClickableWalkTo>("poster", level.transform, -10, 15, Layers.DEFAULT).interactionType = ClickableWalkTo.InteractionType.LOOK_HAND_LEVEL;
		Thing<ClickableWalkTo>("note", level.transform, -4, 12, Layers.DEFAULT).interactionType = ClickableWalkTo.InteractionType.GRAB_LOW;
		Thing<ClickableWalkTo>("safe", level.transform, 8, 15, Layers.DEFAULT).interactionType = ClickableWalkTo.InteractionType.INTERACT_HAND_LEVEL;
		ClickableWalkTo open = Thing<ClickableWalkTo>("safe_open", level.transform, 8, 15, Layers.DEFAULT);
		open.disabled = true;
		Thing<ClickableWalkTo>("boss", level.transform, 14, 15, Layers.DEFAULT).interactionType = ClickableWalkTo.InteractionType.TALK;
		Thing<ClickableWalkTo>("radio", level.transform, -14, 15, Layers.DEFAULT);
		Door("door_b", level.transform, 25, "level_02", HeroController.Direction.Left);
	}

	/// <summary>
	/// level_02: a door back to level_01, a thing of each time and a timer.
	/// </summary>
	private static void LevelTwo()
	{
		GameObject level = Level(2);
		Door("door_a", level.transform, -25, "level_01", HeroController.Direction.Right);
		Thing<ClickableWalkTo>("clock_past", level.transform, 5, 15, Layers.PAST);
		Thing<ClickableWalkTo>("clock_future", level.transform, 10, 15, Layers.FUTURE);
		GameObject timer = new GameObject("bell_timer");
		timer.transform.parent = level.transform;
		timer.AddComponent<TriggerTimer>().time = 10f;
	}

	/// <summary>
	/// The level root with its parser, the footsteps and ambience of each time, a tinter of the hero for each
	/// time (warm in the past, cold in the future, darker to the left), the spawn point and the doors' parent.
	/// </summary>
	private static GameObject Level(int chapter)
	{
		GameObject level = new GameObject("level", typeof(LevelParameters), typeof(LevelAmbience));
		Parser(level.transform, chapter);
		LevelParameters parameters = level.GetComponent<LevelParameters>();
		parameters.footstepPast = Resources.Load<AudioClip>("footsteps_past");
		parameters.footstepFuture = Resources.Load<AudioClip>("footsteps_future");
		LevelAmbience ambience = level.GetComponent<LevelAmbience>();
		ambience.ambiencePast = Resources.Load<AudioClip>("ambience_past");
		ambience.ambienceFuture = Resources.Load<AudioClip>("ambience_future");
		Tinter(level.transform, Layers.PAST, new Color(1f, 0.85f, 0.6f), new Color(0.7f, 0.55f, 0.4f));
		Tinter(level.transform, Layers.FUTURE, new Color(0.75f, 0.85f, 1f), new Color(0.45f, 0.55f, 0.75f));
		GameObject spawn = new GameObject("spawn", typeof(SpawnPoint));
		spawn.tag = "SPAWN_POINT";
		spawn.transform.parent = level.transform;
		spawn.transform.position = new Vector3(0, 30, 0);
		new GameObject("doors").transform.parent = level.transform;
		return level;
	}

	/// <summary>
	/// A HeroTinter of that time's layer on the hero's material, with the markers "<time>_right" (x 30) and
	/// "<time>_left" (x -30); its serialized fields are set before it wakes, as a scene file gives them.
	/// </summary>
	private static void Tinter(Transform level, Layers time, Color right, Color left)
	{
		string name = time.ToString().ToLower();
		GameObject go = Child("tinter_" + name, level);
		go.layer = (int)time;
		go.SetActive(false);
		HeroTinter tinter = go.AddComponent<HeroTinter>();
		Set(tinter, "materialsToDim", new List<Material> { Resources.Load<Material>("joeTextureMap") });
		Set(tinter, "markers", new List<HeroTinter.Marker>
		{
			new HeroTinter.Marker { name = name + "_right", color = right, xPosition = 30 },
			new HeroTinter.Marker { name = name + "_left", color = left, xPosition = -30 },
		});
		go.SetActive(true);
	}

	private static T Thing<T>(string name, Transform level, float x, float y, Layers layer) where T : ClickableObject
	{
		GameObject thing = Box(name, level, x, y, 3, 6, true);
		thing.layer = (int)layer;
		return thing.AddComponent<T>();
	}

	private static void Door(string name, Transform level, float x, string toLevel, HeroController.Direction direction)
	{
		ClickableDoor door = Box(name, level.Find("doors"), x, 30, 4, 10, true).AddComponent<ClickableDoor>();
		door.levelName = toLevel;
		door.heroDirection = direction;
		door.walkToPoint = direction == HeroController.Direction.Left ? -3 : 3;
	}

	// ---------------------------------------------------------------- building blocks

	private static GameObject Camera(string name, Transform parent)
	{
		GameObject go = new GameObject(name, typeof(Camera));
		go.tag = "MainCamera";
		go.transform.parent = parent;
		go.transform.position = new Vector3(0, 0, -10);
		Camera camera = go.GetComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 20;
		return go;
	}

	private static void Parser(Transform level, int chapter)
	{
		GameObject parser = new GameObject("comments");
		parser.tag = "COMMENT_PARSER";
		parser.transform.parent = level;
		parser.AddComponent<CommentsParser>().chapterNumber = chapter;
	}

	private static GameObject Child(string name, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.transform.localPosition = Vector3.zero;
		return go;
	}

	/// <summary>
	/// A visible box: a renderer with its own material, and a collider when it can be clicked.
	/// </summary>
	public static GameObject Box(string name, Transform parent, float x, float y, float width, float height, bool clickable)
	{
		GameObject go = Child(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<MeshRenderer>().sharedMaterial = new Material();
		if (clickable)
		{
			go.AddComponent<BoxCollider>().size = new Vector3(width, height, 1);
		}
		return go;
	}

	private static GameObject Label(string name, Transform parent, float x, float y)
	{
		GameObject go = Child(name, parent);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<TextMesh>();
		go.GetComponent<Renderer>().sharedMaterial = new Material();
		return go;
	}

	private static T Button<T>(string name, Transform parent, float x, float y, string text) where T : ClickableObject
	{
		GameObject go = Box(name, parent, x, y, 8, 2, true);
		go.AddComponent<TextMesh>().text = text ?? string.Empty;
		return go.AddComponent<T>();
	}

	/// <summary>
	/// A button of a menu screen: with its ConsoleButton, so a gamepad can reach it.
	/// </summary>
	private static T MenuButton<T>(string name, Transform parent, float x, float y, string text) where T : ClickableObject
	{
		T button = Button<T>(name, parent, x, y, text);
		button.gameObject.AddComponent<ConsoleButton>();
		return button;
	}

	/// <summary>
	/// Sets a script's private field, as the scene file does before Awake.
	/// </summary>
	private static void Set(object target, string field, object value)
	{
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// A label on the button showing the static text of that name.
	/// </summary>
	private static void Caption(ClickableObject button, string staticText)
	{
		Label(staticText, button.transform, 0, 0).AddComponent<StaticTextRetriever>();
	}

	private static AnimationState Clip(Animation animation, string name, float length)
	{
		animation.AddClip(new AnimationClip { name = name, length = length }, name);
		return animation[name];
	}

	// ---------------------------------------------------------------- what the player does and sees

	/// <summary>
	/// Presses and releases the mouse over the object of that name, then lets the game run a while.
	/// </summary>
	public static void Click(string objectName, bool twice = false)
	{
		GameObject target = GameObject.Find(objectName);
		if (target == null)
		{
			throw new ArgumentException("nothing named " + objectName);
		}
		ClickAt(UnityEngine.Camera.main.WorldToScreenPoint(target.transform.position), twice);
	}

	public static void ClickAt(Vector3 screenPoint, bool twice = false)
	{
		Host.SetMousePosition(screenPoint);
		Host.Frame();
		for (int i = 0; i < (twice ? 2 : 1); i++)
		{
			Host.SetMouseButton(0, true);
			Host.Frame();
			Host.SetMouseButton(0, false);
			Host.Frame();
		}
		Host.RunFor(0.3f);
	}

	public static void Key(KeyCode key)
	{
		Host.SetKey(key, true);
		Host.Frame();
		Host.SetKey(key, false);
		Host.Frame();
	}

	/// <summary>
	/// The loaded screen or level and the texts on show, one line each.
	/// </summary>
	public static List<string> Describe()
	{
		List<string> lines = new List<string>();
		MenuLevelManager menu = UnityEngine.Camera.main ? UnityEngine.Camera.main.GetComponent<MenuLevelManager>() : null;
		LevelManager game = UnityEngine.Camera.main ? UnityEngine.Camera.main.GetComponent<LevelManager>() : null;
		lines.Add("screen: " + (menu ? menu.GetCurLevel() : game ? Game.GAME_ROOT_SCENE_NAME + " / " + game.GetCurLevel() : SceneManager.GetSceneByName(SPLASH).isLoaded ? SPLASH : "(none)"));
		foreach (ShowSplashImages splash in UnityEngine.Object.FindObjectsOfType<ShowSplashImages>())
		{
			lines.Add("  splash image: " + splash.GetComponent<Renderer>().sharedMaterial.name);
		}
		foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Renderer renderer = text.GetComponent<Renderer>();
			if (!string.IsNullOrEmpty(text.text) && (renderer == null || renderer.enabled))
			{
				lines.Add("  " + text.name + ": " + text.text.Replace("\n", " / "));
			}
		}
		foreach (string label in Host.GuiLabels)
		{
			lines.Add("  gui: " + label.Replace("\n", " / "));
		}
		return lines;
	}
}
