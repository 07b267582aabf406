/*
 * Tests of the hero in a level: walking and running, object clicks, doors and level changes,
 * saving on Escape and restoring on reload, the time machine, sickness, scripted animations,
 * tinting, timers and the cursor. Each test starts from StartLevel. The helpers find the hero by
 * name, step Host frames until a condition holds, and turn a world x into a screen tap. Many tests
 * set some state with a command or with input, call Leave so Escape saves it, call Return to
 * rebuild the game root, and then check that the state came back.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HeroTests : GameTest
{
	/// <summary>
	/// Looked up by name on every access, so it is null until the game root has created the hero;
	/// one test waits on that.
	/// </summary>
	private static GameObject Hero
	{
		get { return GameObject.Find("hero"); }
	}

	private static HeroAnimation.AnimationType HeroState
	{
		get { return Hero.GetComponent<HeroAnimation>().GetAnimation(); }
	}

	private static bool Playing(string clip)
	{
		return Hero.GetComponent<Animation>().IsPlaying(clip);
	}

	/// <summary>
	/// Steps 1/60 s frames while the condition is false and the budget is not used up, then checks
	/// the condition once more. The result is true when the condition held within the budget, so a
	/// budget of 3 allows about 180 frames.
	/// </summary>
	private static bool RunUntil(Func<bool> done, float seconds)
	{
		for (float t = 0; t < seconds && !done(); t += 1f / 60f)
		{
			Host.Frame();
		}
		return done();
	}

	private static void TapAt(float x, bool twice = false)
	{
		// Projects the world point (x, 0, 0) to the screen; twice makes it a double click.
		Scenes.ClickAt(Camera.main.WorldToScreenPoint(new Vector3(x, 0, 0)), twice);
	}

	/// <summary>
	/// Escape in the level, then the boot scene's chapters screen.
	/// </summary>
	private static void Leave()
	{
		Scenes.Key(KeyCode.Escape);
		// The two seconds let the chapters screen open after Escape has saved the level.
		Host.RunFor(2f);
	}

	/// <summary>
	/// The game root again, as a chapter's continue button opens it.
	/// </summary>
	private static void Return()
	{
		SceneManager.LoadScene(Game.GAME_ROOT_SCENE_NAME);
		// Two seconds give the reloaded game root time to place the hero again.
		Host.RunFor(2f);
	}

	private static void TimeMachine()
	{
		// Shows the item only when it is not already there; the wait lets it appear before the
		// click.
		if (GameObject.Find("inv_time_machine_on") == null)
		{
			ClickableObject.ExecuteCommands("show=inv_time_machine_on");
		}
		Host.RunFor(1.5f);
		Scenes.Click("inv_time_machine_on");
	}

	[Fact]
	public void TapWalksTheHeroThereAndDoubleTapRuns()
	{
		StartLevel();
		Assert.Equal(new Vector3(0, 19, 10), Hero.transform.position);

		TapAt(-12);
		// The distance the hero moved left of x 0 right after the first tap; it is compared with
		// the run below.
		float walked = -Hero.transform.position.x;
		Assert.Equal(HeroAnimation.AnimationType.WALK, HeroState);
		Assert.True(RunUntil(() => HeroState == HeroAnimation.AnimationType.IDLE, 3f));
		Assert.Equal(-12f, Hero.transform.position.x, 0.3f);

		TapAt(12, twice: true);
		Assert.Equal(HeroAnimation.AnimationType.RUN, HeroState);
		// The same tap call made as a double click must cover more than 1.5 times the walked
		// distance; from -12 the hero must be past -12 + 1.5 × walked.
		Assert.True(Hero.transform.position.x + 12 > 1.5f * walked);
		Assert.True(RunUntil(() => HeroState == HeroAnimation.AnimationType.IDLE, 3f));
		// Running stops less exactly than walking, hence the wider tolerance.
		Assert.Equal(12f, Hero.transform.position.x, 0.6f);
	}

	[Fact]
	public void TapOnObjectWalksThereInteractsThenCommentsThenRunsItsAction()
	{
		StartLevel();
		// The safe starts disabled here, and the poster's action re-enables it once the comment
		// has shown.
		ClickableObject.ExecuteCommands("hide=safe");
		ClickableObject safe = GameObject.Find("safe").GetComponent<ClickableObject>();

		Scenes.Click("poster");
		Assert.True(RunUntil(() => Playing("joeLookMedium"), 3f));
		Assert.Equal(-10f, Hero.transform.position.x, 0.3f);
		Assert.True(RunUntil(() => Text("commentbox") == "A faded circus poster.", 2f));
		Assert.True(safe.disabled);
		Assert.True(RunUntil(() => !safe.disabled, 8f));
	}

	[Fact]
	public void DragOverObjectAsksWhatItIsWithoutWalking()
	{
		StartLevel();
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(GameObject.Find("poster").transform.position));
		Host.SetMouseButton(0, true);
		Host.RunFor(1.2f);
		Assert.Equal("What is old poster", Text("actionbox"));
		Host.SetMouseButton(0, false);
		Host.RunFor(0.5f);
		// Holding the button over the object only fills the action box; the hero stays at 0.
		Assert.Equal(0f, Hero.transform.position.x);
	}

	[Fact]
	public void LevelCommandFadesSwapsTheLevelAndPlacesTheHeroAtTheDoorBack()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("level=level_02");
		Host.Frames(3);
		// Three frames after the command the fade is still going out and the old level is still
		// loaded.
		Assert.Equal(FadeController.State.FADE_OUT, GameObject.Find("fade").GetComponent<FadeController>().state);
		Assert.NotNull(GameObject.Find("poster"));

		Assert.True(RunUntil(() => GameObject.Find("clock_future") != null, 3f));
		Host.RunFor(1f);
		Assert.Null(GameObject.Find("poster"));
		// The old level's scene is gone, not just hidden.
		Assert.False(SceneManager.GetSceneByName("level_01").IsValid());
		Assert.Equal("level_02", PersistentData.GetString(PersistentData.CURRENT_LEVEL));
		// door_a at x -25 (y 30) leads to level_01; the hero stands 3 to its right, facing right.
		Assert.Equal(new Vector3(-22, 19, 10), Hero.transform.position);
		Assert.True(Hero.transform.localScale.x < 0);
		Assert.Equal(-22f, Camera.main.transform.position.x, 0.01f);
	}

	[Fact]
	public void DoorsTakeTheHeroThroughAndBack()
	{
		StartLevel();
		Scenes.Click("door_b");
		// The exact x shows the hero was placed at the door, not walked there.
		Assert.True(RunUntil(() => GameObject.Find("door_a") != null && Hero.transform.position.x == -22f, 6f));
		Host.RunFor(1f);

		Scenes.Click("door_a");
		Assert.True(RunUntil(() => GameObject.Find("door_b") != null && Hero.transform.position.x == 22f, 6f));
		Assert.Null(GameObject.Find("door_a"));
		Assert.True(Hero.transform.localScale.x > 0);
	}

	[Fact]
	public void SpawnPointShowsItsCommentRunsItsActionAndTurnsTheHero()
	{
		StartLevel();
		// Builds a scene on the fly when level_03 loads: a comment parser that reads level_01's
		// data and a spawn point named after the poster.
		Host.RegisterScene("level_03", () =>
		{
			GameObject level = new GameObject("level", typeof(LevelParameters));
			GameObject parser = new GameObject("comments");
			parser.tag = "COMMENT_PARSER";
			parser.transform.parent = level.transform;
			parser.AddComponent<CommentsParser>().dataName = "level_01";
			// Named after level_01's poster, so it has a comment and the action "show=safe".
			GameObject spawn = new GameObject("poster");
			spawn.tag = "SPAWN_POINT";
			spawn.transform.parent = level.transform;
			spawn.transform.position = new Vector3(5, 30, 0);
			spawn.AddComponent<SpawnPoint>().direction = HeroController.Direction.Right;
			// Starts disabled, so it is enabled only by the spawn point's action.
			Scenes.Box("safe", level.transform, 8, 15, 3, 6, true).AddComponent<ClickableWalkTo>().disabled = true;
		});

		ClickableObject.ExecuteCommands("level=level_03");
		Assert.True(RunUntil(() => Text("commentbox") == "A faded circus poster.", 3f));
		Assert.Equal(new Vector3(5, 19, 10), Hero.transform.position);
		Assert.True(Hero.transform.localScale.x > 0);
		ClickableObject safe = GameObject.Find("safe").GetComponent<ClickableObject>();
		// The comment comes first; the action that enables the safe follows within six seconds.
		Assert.True(RunUntil(() => !safe.disabled, 6f));
		Assert.True(Hero.transform.localScale.x < 0);
	}

	[Fact]
	public void EscapeSavesHeroAndTimersStopsTheMusicAndOpensTheChapters()
	{
		StartLevel("level_02");
		TapAt(-10);
		ClickableObject.ExecuteCommands("playmusic=piano_note_A-tsa,100");
		RunUntil(() => HeroState == HeroAnimation.AnimationType.IDLE, 3f);
		AudioSource music = GameObject.Find("music_piano_note_A-tsa").GetComponent<AudioSource>();
		Assert.True(music.isPlaying);

		Scenes.Key(KeyCode.Escape);
		// Escape stops the music at once, while the level object is still there.
		Assert.False(music && music.isPlaying);
		Assert.NotNull(GameObject.Find("level"));
		Host.RunFor(2f);
		Assert.Equal(Game.PC_CHAPTERS_SCENE, CurrentScreen());
		Assert.Equal(-10f, PersistentData.GetFloat(PersistentData.PLAYER_POS), 0.3f);
		// The bell timer's remaining time is saved under its own key.
		Assert.InRange(PersistentData.GetFloat("bell_timerTimeLeft"), 4f, 8f);
	}

	[Fact]
	public void GameRootPutsTheHeroBackWhereHeWasSavedAndHeRunsOnToTheTappedDoor()
	{
		StartLevel();
		// Escape right after the double click saves a position part way along the run, between 2
		// and 18.
		Scenes.Click("door_b", twice: true);
		Scenes.Key(KeyCode.Escape);
		float saved = PersistentData.GetFloat(PersistentData.PLAYER_POS);
		Assert.InRange(saved, 2f, 18f);
		Host.RunFor(2f);

		SceneManager.LoadScene(Game.GAME_ROOT_SCENE_NAME);
		Assert.True(RunUntil(() => Hero != null, 3f));
		Assert.Equal(saved, Hero.transform.position.x, 0.01f);
		Assert.True(Hero.transform.localScale.x < 0);
		// After the reload the hero carries on with the run and reaches the door's level.
		Assert.True(RunUntil(() => HeroState == HeroAnimation.AnimationType.RUN, 1f));
		Assert.True(RunUntil(() => GameObject.Find("door_a") != null, 3f));
	}

	[Fact]
	public void TimeMachineSwitchesTheTimeAndOnlyObjectsOfThatTimeReact()
	{
		StartLevel("level_02");
		Scenes.Click("clock_past");
		TimeMachine();
		Assert.Equal((int)WarpController.GameTime.PAST, PersistentData.GetInt(PersistentData.GAME_TIME));
		// After the warp to the past, clock_past reacts while clock_future does not. With the
		// first click made in the future, that leaves exactly one clock event.
		Scenes.Click("clock_past");
		Scenes.Click("clock_future");
		Assert.Single(AnalyticsService.Received.FindAll(e => e.Contains("clock_")));
		Assert.Contains(AnalyticsService.Received, e => e.Contains("level_02.clock_past"));
	}

	[Fact]
	public void WarpGivesTheTimesShadowFootstepsAndAmbienceAlsoInTheNextLevel()
	{
		StartLevel("level_02");
		// 44100 mono samples at 44100 Hz make a one-second clip.
		AudioClip steps = AudioClip.Create("steps_past", 44100, 1, 44100, false);
		AudioClip ambience = AudioClip.Create("ambience_past", 44100, 1, 44100, false);
		GameObject level = GameObject.Find("level");
		level.GetComponent<LevelParameters>().footstepPast = steps;
		level.GetComponent<LevelAmbience>().ambiencePast = ambience;
		Renderer shadow = GameObject.Find("hero/shadow").GetComponent<Renderer>();
		// The shadow is invisible in the future and at half strength after the warp into the past.
		Assert.Equal(0f, shadow.material.color.a);

		TimeMachine();
		Assert.Equal(0.5f, shadow.material.color.a);
		Assert.Same(ambience, GameObject.Find("level/ambience").GetComponent<AudioSource>().clip);
		TapAt(-10);
		AudioSource footsteps = Hero.GetComponent<AudioSource>();
		Assert.Same(steps, footsteps.clip);
		Assert.True(footsteps.isPlaying);
		RunUntil(() => HeroState == HeroAnimation.AnimationType.IDLE, 3f);
		Assert.False(footsteps.isPlaying);

		// The next level has only an ambience; it plays because the saved time stays in the past.
		Host.RegisterScene("level_03", () => new GameObject("level", typeof(LevelAmbience)).GetComponent<LevelAmbience>().ambiencePast = ambience);
		ClickableObject.ExecuteCommands("level=level_03");
		Assert.True(RunUntil(() => SceneManager.GetSceneByName("level_03").isLoaded && GameObject.Find("level/ambience") != null, 3f));
		Assert.True(GameObject.Find("level/ambience").GetComponent<AudioSource>().isPlaying);
	}

	[Fact]
	public void LevelStartsInTheSavedTime()
	{
		PlayerPrefs.SetInt(PersistentData.GAME_TIME, (int)WarpController.GameTime.PAST);
		StartLevel("level_02");
		// The camera draws the PAST layer and not the FUTURE layer.
		Assert.NotEqual(0, Camera.main.cullingMask & (1 << (int)Layers.PAST));
		Assert.Equal(0, Camera.main.cullingMask & (1 << (int)Layers.FUTURE));
	}

	[Fact]
	public void CameraFollowsTheHeroAtTheChaptersMaximumSpeedAlsoAfterReload()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("changecameraspeed=5");
		Leave();
		Return();
		TapAt(-20);
		float x = Camera.main.transform.position.x;
		Host.RunFor(1f);
		// After the reload the camera still moves 5 units in one second, the speed the command set
		// before leaving.
		Assert.Equal(5f, x - Camera.main.transform.position.x, 0.1f);
		Assert.True(RunUntil(() => Camera.main.transform.position.x == Hero.transform.position.x, 5f));
	}

	[Fact]
	public void SicknessSlowsTheWalkStopsRunningAndIsBackAfterReload()
	{
		StartLevel();
		// With no transition time the hero is sick at once, in the same frame.
		ClickableObject.ExecuteCommands("setsickness=1,0");
		Host.Frame();
		Assert.True(Playing("joeIdleSick"));
		TapAt(-20, twice: true);
		Assert.True(Playing("joeWalkSick"));
		float x = Hero.transform.position.x;
		Host.RunFor(1f);
		// 0.1 a step at 50 steps a second, a third of the healthy walk.
		Assert.Equal(5f, x - Hero.transform.position.x, 0.5f);

		Leave();
		Return();
		Assert.True(Hero.GetComponent<HeroController>().IsSick());
	}

	[Fact]
	public void SicknessTransitionGoesOnAfterReloadWithTheTimeItHadLeft()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("setsickness=1,10");
		Host.RunFor(5f);
		Leave();
		// Five of the ten transition seconds had passed before leaving, so the status resumes at
		// 0.5 and then reaches 1.
		Return();
		Assert.Equal(1, PersistentData.GetInt(PersistentData.HERO_SICK_IS_TRANSITIONING));
		Assert.Equal(0.5f, PersistentData.GetFloat(PersistentData.HERO_SICK_STATUS), 0.05f);
		Assert.True(RunUntil(() => PersistentData.GetInt(PersistentData.HERO_SICK_IS_TRANSITIONING) == 0, 5f));
		Assert.Equal(1f, PersistentData.GetFloat(PersistentData.HERO_SICK_STATUS));
	}

	[Fact]
	public void HeroTextureAndHeroAnimationAreBackAfterReload()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("setherotexture=chapter_01|playheroanim=joeTalk");
		Material map = Resources.Load<Material>("joeTextureMap");
		Assert.Equal("chapter_01", map.mainTexture.name);
		Host.Frame();
		Assert.True(Playing("joeTalk"));

		// Cleared so that only the reload can set the texture again.
		map.mainTexture = null;
		Leave();
		Return();
		Assert.Equal("chapter_01", map.mainTexture.name);
		Assert.True(Playing("joeTalk"));
	}

	[Fact]
	public void AScriptedPoseStaysOverTheIdleGroomingAndIsSavedForTheReload()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("playheroanim=joeTalk,0.2");
		// 25 s is longer than the longest 20 s wait before grooming, yet the scripted pose keeps
		// playing.
		Host.RunFor(25f);
		Assert.True(Playing("joeTalk"));

		Leave();
		Assert.Equal("joeTalk", PersistentData.GetString(PersistentData.HERO_LAST_ANIMATION));
		Return();
		Assert.True(Playing("joeTalk"));
	}

	[Fact]
	public void QuietHeroGroomsAfterAWhileUnlessSick()
	{
		StartLevel();
		Func<bool> grooming = () => Playing("idleCombMustache") || Playing("idleCombHair");

		// The first grooming comes 5 to 20 s after the hero's start, about 2 s before StartLevel ends.
		Assert.False(RunUntil(grooming, 2.5f));
		// 2.5 s plus 17 s covers the whole 5 to 20 s window, counted from the hero's start.
		Assert.True(RunUntil(grooming, 17f));
		ClickableObject.ExecuteCommands("setsickness=0.5,0");
		Host.RunFor(1.5f);
		// A sick hero does not groom over 21 s, more than the longest wait.
		Assert.False(RunUntil(grooming, 21f));
	}

	[Fact]
	public void TintFollowsTheHerosXBetweenMarkersInItsTimeAndSetTintColorChangesIt()
	{
		StartLevel();
		Material future = Tinter(Layers.FUTURE);
		Material past = Tinter(Layers.PAST);
		Host.Frames(3);
		// At x 0 the hero stands midway between blue at -10 and red at 10, so the future tinter
		// gives (0.5, 0, 0.5). The past tinter stays white, since the level is in the future.
		Assert.Equal(new Color(0.5f, 0, 0.5f), future.color);
		Assert.Equal(Color.white, past.color);

		TapAt(15);
		RunUntil(() => HeroState == HeroAnimation.AnimationType.IDLE, 3f);
		// At 15 the hero is beyond the right marker and gets its full red.
		Assert.Equal(Color.red, future.color);
		ClickableObject.ExecuteCommands("settintcolor=future,right,0,255,0");
		Host.Frame();
		Assert.Equal(Color.green, future.color);
		// The new marker colour is also saved under the marker's name.
		Assert.Equal(Color.green, PersistentData.GetColor("markerColor_right"));
		Assert.Equal(Color.white, past.color);
	}

	[Fact]
	public void AMarkersSavedPositionAndCurveComeBackWhenATinterWakes()
	{
		StartLevel();
		Material first = Tinter(Layers.FUTURE);
		HeroTinter tinter = GameObject.Find("tinter").GetComponent<HeroTinter>();
		// Moving the right marker and changing its curve alters the colour at x 0. A second tinter
		// that wakes later must read back the same saved values.
		tinter.SetMarkerPosition("right", 20);
		tinter.SetMarkerCurve("right", HeroTinter.CurveType.FAST, 1);
		Host.Frames(3);
		Assert.NotEqual(new Color(0.5f, 0, 0.5f), first.color);

		Material second = Tinter(Layers.FUTURE);
		Host.Frames(3);
		Assert.Equal(first.color, second.color);
	}

	/// <summary>
	/// A tinter of that time's layer with the markers "right" (x 10, red) and "left" (x -10, blue).
	/// </summary>
	private static Material Tinter(Layers layer)
	{
		GameObject go = new GameObject("tinter");
		go.layer = (int)layer;
		// Kept inactive so the private lists are set before the component wakes on
		// SetActive(true).
		go.SetActive(false);
		HeroTinter tinter = go.AddComponent<HeroTinter>();
		Material material = new Material();
		BindingFlags flags = BindingFlags.NonPublic | BindingFlags.Instance;
		typeof(HeroTinter).GetField("materialsToDim", flags).SetValue(tinter, new List<Material> { material });
		typeof(HeroTinter).GetField("markers", flags).SetValue(tinter, new List<HeroTinter.Marker>
		{
			new HeroTinter.Marker { name = "right", color = Color.red, xPosition = 10 },
			new HeroTinter.Marker { name = "left", color = Color.blue, xPosition = -10 },
		});
		go.SetActive(true);
		return material;
	}

	[Fact]
	public void TimerLeftHalfWayGoesOnWithTheTimeItHad()
	{
		StartLevel("level_02");
		Host.RunFor(3f);
		Leave();
		float first = PersistentData.GetFloat("bell_timerTimeLeft");
		Assert.InRange(first, 4f, 7f);

		Return();
		Host.RunFor(1f);
		Leave();
		// The timer ran for 3 s in the game root, the 2 s of Return plus 1 s, and not during the 2
		// s of Leave after Escape saved it.
		Assert.Equal(first - 3f, PersistentData.GetFloat("bell_timerTimeLeft"), 0.3f);
	}

	[Fact]
	public void CursorFollowsThePointerAndClicksLeaveAFadingPointer()
	{
		StartLevel();
		TapAt(-6);
		GameObject pointer = GameObject.Find("pointer");
		Assert.Equal(-6f, pointer.transform.position.x, 0.01f);
		Assert.Equal(1f, pointer.transform.localScale.x);
		Host.RunFor(1.5f);
		// The pointer left by a click is gone after 1.5 s.
		Assert.False(pointer);

		Host.SetMousePosition(new Vector3(900, 500, 0));
		Host.Frame();
		Vector2 under = Camera.main.ScreenToWorldPoint(new Vector3(900, 500, 0));
		// The cursor holds the world point under the mouse.
		Assert.Equal(under, CursorController.Instance.Position2D);

		TapAt(6, twice: true);
		// A double click leaves a pointer scaled to 1.5 instead of 1.
		Assert.Equal(1.5f, GameObject.Find("pointer").transform.localScale.x);
	}
}
