// The scenes that Unity would load from the project's scene files, built in code for the engine stand-in:
// the boot scene, the menu screens, the game root and two small levels. Scenes are not written as files;
// each is registered with the host by name and built when the game loads it.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Scenes
{
	public const string BOOT = "game_start";

	/// <summary>
	/// Registers every scene and loads the boot scene, as the player does at start.
	/// </summary>
	public static void Start()
	{
		Host.Reset();
		Host.SetScreen(1280, 720);
		Host.RegisterScene(BOOT, Boot);
		Host.RegisterScene("language_select", LanguageSelect);
		Host.RegisterScene(Game.PC_TITLE_SCENE, Title);
		Host.RegisterScene(Game.PC_CHAPTERS_SCENE, Chapters);
		Host.RegisterScene("help", Help);
		Host.RegisterScene(Game.GAME_ROOT_SCENE_NAME, GameRoot);
		Host.RegisterScene("level_01", LevelOne);
		Host.RegisterScene("level_02", LevelTwo);
		SceneManager.LoadScene(BOOT);
		Host.Frames(3);
	}

	// ---------------------------------------------------------------- boot and menus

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
			GameLanguage language = languages[i].language;
			ClickableGenericButton button = Button<ClickableGenericButton>(languages[i].name.ToLower(), level.transform, -15 + 30 * (i / 8), 8 - 3 * (i % 8), languages[i].name);
			button.onClickedCallback = () =>
			{
				Game.SetSelectedLanguage(language);
				UnityEngine.Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel(Game.PC_TITLE_SCENE);
			};
		}
	}

	private static void Title()
	{
		GameObject level = new GameObject("level");
		Parser(level.transform, 0);
		Label("title", level.transform, 0, 14).GetComponent<TextMesh>().text = "The Adventure";
		Caption(Button<ClickableObject>("button_play", level.transform, 0, 6, null), "new_game");
		Caption(Button<ClickableObject>("button_help", level.transform, 0, 2, null), "help");

		// The continue button stays only once a game was started; it opens the game root where it was left.
		ClickableGenericButton resume = Button<ClickableGenericButton>("button_continue", level.transform, 0, 10, null);
		Caption(resume, "continue");
		resume.gameObject.AddComponent<MenuContinueButtonScript>();
		resume.onClickedCallback = () => UnityEngine.Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel(Game.GAME_ROOT_SCENE_NAME, false);

		GameObject news = Box("news", level.transform, 0, -12, 1, 1, false);
		news.AddComponent<TextMesh>();
		news.AddComponent<NewsReader>();
	}

	private static void Chapters()
	{
		GameObject level = new GameObject("level");
		Parser(level.transform, 0);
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
		selector.episode = Episode.EPISODE_ONE;
		selector.chapterPrefab = card;
		selector.chapterEpisodePrefab = episodeCard;
		selector.chapterStartButtonPrefab = ChapterButton("button_start", typeof(ClickableStartChapter), 0);
		selector.chapterRestartButtonPrefab = ChapterButton("button_restart", typeof(ClickableStartChapter), -3);
		selector.chapterContinueButtonPrefab = ChapterButton("button_continue", typeof(ClickableGenericButton), -6);
	}

	private static GameObject ChapterButton(string name, Type clickable, float x)
	{
		GameObject button = Box(name, null, 0, -8, 5, 2, true);
		button.transform.localPosition = new Vector3(x, -8, -1);
		button.AddComponent(clickable);
		button.AddComponent<ConsoleButton>();
		if (clickable == typeof(ClickableGenericButton))
		{
			button.GetComponent<ClickableGenericButton>().onClickedCallback = () => UnityEngine.Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel(Game.GAME_ROOT_SCENE_NAME, false);
		}
		return Host.MakePrefab(button);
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
		Button<ClickableGenericButton>("next", dialogBox, 25, 8, null).onClickedCallback = () => dialog.GetComponent<DialogController>().Next();
		Box("npc", dialogBox, 25, 12, 4, 4, false);
		Box("joe", dialogBox, -25, 12, 4, 4, false);
		Transform monologBox = Child("monologBoxContainer", dialog.transform).transform;
		Box("background", monologBox, 0, 10, 60, 10, false);
		Label("monologbox", monologBox, 0, 12);
		Button<ClickableGenericButton>("next", monologBox, 25, 8, null).onClickedCallback = () => dialog.GetComponent<DialogController>().Next();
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
		System.Reflection.BindingFlags flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
		typeof(HeroTinter).GetField("materialsToDim", flags).SetValue(tinter, new List<Material> { Resources.Load<Material>("joeTextureMap") });
		typeof(HeroTinter).GetField("markers", flags).SetValue(tinter, new List<HeroTinter.Marker>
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
		lines.Add("screen: " + (menu ? menu.GetCurLevel() : game ? Game.GAME_ROOT_SCENE_NAME + " / " + game.GetCurLevel() : "(none)"));
		foreach (TextMesh text in UnityEngine.Object.FindObjectsOfType<TextMesh>())
		{
			Renderer renderer = text.GetComponent<Renderer>();
			if (!string.IsNullOrEmpty(text.text) && (renderer == null || renderer.enabled))
			{
				lines.Add("  " + text.name + ": " + text.text.Replace("\n", " / "));
			}
		}
		return lines;
	}
}
