/*
 * Each test drives the game through text commands passed to ClickableObject.ExecuteCommands and
 * then moves the clock with Host.RunFor or Host.Frame, reading back renderers, colliders,
 * persistent data, inventory slots, audio sources and animations. The constructor hooks AddObjects
 * onto scene loading, so every load of the root scene and of level_01 builds the same extra
 * objects, both at StartLevel and after Reload. Reload loads the level again by command to check
 * what survives it, while a second StartLevel checks what survives a new start. Dispose unhooks
 * the handler and puts the screen timeout back before the base cleanup runs.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// Scripted commands, the inventory bar, sound and animations, on level_01 with objects added as it loads (a hidden
/// "lamp", a "chair", an "npc" character, a "statue", a hidden "fan" with animation and sound, a delayed "bell");
/// the bar gets a "hint" button.
/// </summary>
public class CommandTests : GameTest
{
	// Clips in src/Resources standing in for music and a longer sound.
	private const string THEME = "theme";
	/// <summary>
	/// The same clip name is used both as a sound (play, playsfx) and as a second music track
	/// (playmusic).
	/// </summary>
	private const string VOICE = "voice.en.chapter1.note.00";
	private const string COMMENT = "newcam/camera/dialog/commentBoxContainer/commentbox";

	/// <summary>
	/// sceneLoaded is reached through the type, so the handler outlives this instance unless
	/// Dispose removes it; otherwise handlers from earlier tests would pile up and build the
	/// objects more than once per load.
	/// </summary>
	public CommandTests()
	{
		SceneManager.sceneLoaded += AddObjects;
	}

	public override void Dispose()
	{
		SceneManager.sceneLoaded -= AddObjects;
		// Screen.sleepTimeout is also reached through the type, and the keep-alive test sets it to
		// NeverSleep, so it is reset here for the tests that follow.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		base.Dispose();
	}

	private static void AddObjects(Scene scene, LoadSceneMode mode)
	{
		if (scene.name == Game.GAME_ROOT_SCENE_NAME)
		{
			// The hint button goes into the inventory bar each time the root scene loads, so
			// disable=hint and enable=hint have a button to act on.
			Scenes.Box("hint", GameObject.Find("newcam/camera/buttons").transform, 30, 0, 2, 2, true);
		}
		if (scene.name != "level_01")
		{
			return;
		}
		Transform level = GameObject.Find("level").transform;
		// The lamp starts hidden so that show and create have something to reveal, while the chair
		// starts shown for hide and remove.
		Scenes.Box("lamp", level, -20, 15, 3, 6, true).AddComponent<ClickableObject>().disabled = true;
		GameObject chair = Scenes.Box("chair", level, -17, 15, 3, 6, true);
		chair.AddComponent<ClickableObject>();
		// The seat and the shadow are children of the chair; the setcolor test expects the seat to
		// take the chair's colour and the shadow to keep its own.
		Scenes.Box("seat", chair.transform, 0, 1, 1, 1, false);
		Scenes.Box("shadow", chair.transform, 0, -3, 1, 1, false);
		// The "_phone" clips are the ones playdeviceanim is expected to pick on the phone layout.
		GameObject npc = Clips("npc", level, "wave", "idle", "wave_phone", "idle_phone");
		npc.AddComponent<CharacterAnimations>();
		// A child with a SkinnedMeshRenderer gives hideanimrenderer and showanimrenderer a
		// renderer to switch.
		new GameObject("body", typeof(SkinnedMeshRenderer)).transform.parent = npc.transform;
		// rest loops, so after spin ends the statue is expected to stay in rest.
		Clips("statue", level, "spin", "rest").GetComponent<Animation>()["rest"].wrapMode = WrapMode.Loop;
		GameObject fan = Clips("fan", level, "still", "turn");
		fan.GetComponent<Animation>()["turn"].wrapMode = WrapMode.Loop;
		// The fan's default clip is still, while the looping turn clip is named on its
		// ClickableAnimation; the show test expects turn, not still, once the fan appears.
		fan.GetComponent<Animation>().clip = fan.GetComponent<Animation>()["still"].clip;
		fan.AddComponent<ClickableAnimation>().clipName = "turn";
		Sound(fan);
		fan.AddComponent<ClickableObject>().disabled = true;
		// The bell has an Animation but no clips; Sound makes it loop the theme clip, and the test
		// expects it silent right after StartLevel and playing 3 s later.
		Sound(Clips("bell", level)).AddComponent<PlayDelayedAudio>().delay = 4f;
	}

	/// <summary>
	/// Every clip is 0.5 s long and is stored under its own name, which is the length the playanim
	/// timings below rely on.
	/// </summary>
	private static GameObject Clips(string name, Transform level, params string[] clips)
	{
		GameObject go = Scenes.Box(name, level, 20, 15, 2, 2, false);
		Animation anim = go.AddComponent<Animation>();
		foreach (string clip in clips)
		{
			anim.AddClip(new AnimationClip { name = clip, length = 0.5f }, clip);
		}
		return go;
	}

	private static GameObject Sound(GameObject go)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		// playOnAwake is off so the sound starts only when game code plays it, which lets the
		// tests catch it silent first.
		source.playOnAwake = false;
		source.loop = true;
		source.clip = Resources.Load<AudioClip>(THEME);
		go.AddComponent<AudioController>();
		return go;
	}

	private static void Run(string commands)
	{
		ClickableObject.ExecuteCommands(commands);
	}

	/// <summary>
	/// The 3 s run lets the reload finish and AddObjects rebuild the level's objects before
	/// anything is asserted.
	/// </summary>
	private static void Reload()
	{
		Run("level=level_01");
		Host.RunFor(3f);
	}

	/// <summary>
	/// An object counts as shown only when both its renderer and its collider are on. An object
	/// that cannot be found makes Find return null, and the next call then throws.
	/// </summary>
	private static bool Shown(string name)
	{
		GameObject go = GameObject.Find(name);
		return go.GetComponent<Renderer>().enabled && go.GetComponent<Collider>().enabled;
	}

	private static Color ColorOf(string name)
	{
		return GameObject.Find(name).GetComponent<Renderer>().material.color;
	}

	private static ButtonsController Bar()
	{
		return GameObject.Find("newcam/camera/buttons").GetComponent<ButtonsController>();
	}

	/// <summary>
	/// Gives each bar item as name@local x, for example "inv_key@0 inv_coin@4", so both the order
	/// and the slot spacing are checked.
	/// </summary>
	private static string Items()
	{
		return string.Join(" ", Bar().GetComponentsInChildren<InventoryItem>().Select(i => i.name + "@" + i.transform.localPosition.x));
	}

	private static float ItemAlpha(string name)
	{
		return Bar().transform.Find(name + "/gfx").GetComponent<Renderer>().material.color.a;
	}

	private static Animation Anim(string name)
	{
		return GameObject.Find(name).GetComponent<Animation>();
	}

	private static AudioSource Audio(string name)
	{
		// Sound and music sources are looked up as children of the main camera, with the names
		// "sound_" or "music_" followed by the clip name.
		return Camera.main.transform.Find(name).GetComponent<AudioSource>();
	}

	// ---------------------------------------------------------------- scene objects

	[Theory]
	[InlineData("create=lamp|remove=chair", true)]
	[InlineData("show=lamp|hide=chair", false)]
	public void ObjectsFadeInAndOutAndOnlyCreateAndRemoveLastPastAReload(string commands, bool saved)
	{
		// Mid-fade, 0.3 s in, both alphas are expected between 0.3 and 0.7, and the chair's
		// collider is already off. By 0.7 s both fades are over. After the reload, only create and
		// remove are expected to have kept their result.
		StartLevel();
		GameObject oldLamp = GameObject.Find("lamp");
		Run(commands);
		Host.RunFor(0.3f);
		Assert.InRange(ColorOf("lamp").a, 0.3f, 0.7f);
		Assert.InRange(ColorOf("chair").a, 0.3f, 0.7f);
		Assert.False(GameObject.Find("chair").GetComponent<Collider>().enabled);
		Host.RunFor(0.4f);
		Assert.True(Shown("lamp"));
		Assert.False(Shown("chair"));

		Reload();
		// The old lamp is expected to be destroyed by the reload, so its Unity null check reads
		// false.
		Assert.False(oldLamp);
		Assert.Equal(saved, Shown("lamp"));
		Assert.Equal(!saved, Shown("chair"));
	}

	[Fact]
	public void SetColorAndTextureMapChangeTheObjectAndComeBackAfterAReload()
	{
		StartLevel();
		Color shadow = ColorOf("chair/shadow");
		// The values 255,128,0 are bytes, scaled by 1/255 to (1, 0.502, 0, 1), with alpha set to
		// 1.
		Color orange = new Color(1f, 128 / 255f, 0f, 1f);
		Run("setcolor=chair,255,128,0|settexturemap=poster,joeTextureMap");
		Host.Frame();
		Assert.Equal(orange, ColorOf("chair"));
		Assert.Equal(orange, ColorOf("chair/seat"));
		Assert.Equal(shadow, ColorOf("chair/shadow"));
		// StartsWith leaves room for any suffix that the game adds to the name of a material it
		// assigns.
		Assert.StartsWith("joeTextureMap", GameObject.Find("poster").GetComponent<Renderer>().material.name);

		Reload();
		Assert.Equal(orange, ColorOf("chair"));
		Assert.StartsWith("joeTextureMap", GameObject.Find("poster").GetComponent<Renderer>().material.name);
	}

	[Fact]
	public void AttachPutsTheObjectUnderTheNamedChildWithPositionRotationAndScale()
	{
		StartLevel();
		// The values are the object, the new parent, the child under it, then position (1,2,3),
		// euler angles (0,0,90) and scale (2,2,2).
		Run("attach=lamp,chair,seat,1,2,3,0,0,90,2,2,2");
		Transform lamp = GameObject.Find("lamp").transform;
		Assert.Equal("seat", lamp.parent.name);
		Assert.Equal(new Vector3(1, 2, 3), lamp.localPosition);
		Assert.Equal(90f, lamp.localEulerAngles.z, 3);
		Assert.Equal(new Vector3(2, 2, 2), lamp.localScale);
	}

	[Theory]
	[InlineData("dance=lamp,chair")]
	[InlineData("attach=lamp")]
	[InlineData("attach=lamp,chair,nothing,1,2,3")]
	[InlineData("setcolor=chair,255,0")]
	public void UnknownCommandsAndTooFewValuesChangeNothing(string commands)
	{
		StartLevel();
		// Each case is an unknown verb, attach with too few values, attach to a child that does
		// not exist, or setcolor with two of the three channels. The test expects none of them to
		// change anything after 1 s.
		string before = Snapshot();
		Run(commands);
		Host.RunFor(1f);
		Assert.Equal(before, Snapshot());
	}

	private static string Snapshot()
	{
		// For the lamp, the chair and the seat, joins the parent's name, world position, whether
		// the renderer is on, the colour, the saved state and the saved-colour flag.
		return string.Join("|", new[] { "lamp", "chair", "seat" }.Select(name =>
		{
			GameObject go = GameObject.Find(name);
			Renderer renderer = go.GetComponent<Renderer>();
			return go.transform.parent.name + go.transform.position + renderer.enabled + renderer.material.color
				+ PersistentData.GetState(name) + PersistentData.HasColor(name);
		}));
	}

	[Fact]
	public void HideAndShowAnimRendererSwitchTheSkinnedRenderers()
	{
		StartLevel();
		Renderer body = GameObject.Find("npc/body").GetComponent<Renderer>();
		Run("hideanimrenderer=npc");
		Assert.False(body.enabled);
		Run("showanimrenderer=npc");
		Assert.True(body.enabled);
	}

	[Fact]
	public void ScreenKeepAliveKeepsTheScreenOnAlsoAfterANewStart()
	{
		StartLevel();
		Run("screenkeepalive=1");
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		// The timeout is reset by hand, so the NeverSleep seen after the next StartLevel can come
		// only from the game setting it again on that start.
		Screen.sleepTimeout = SleepTimeout.SystemSetting;
		StartLevel();
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Run("screenkeepalive=0");
		Assert.Equal(SleepTimeout.SystemSetting, Screen.sleepTimeout);
	}

	[Theory]
	[InlineData("click", PersistentData.State.DISABLED)]
	[InlineData("doubleclick", PersistentData.State.ENABLED)]
	public void ClickCommandsDropTheSelectedItemAndWalkOrRunToUseTheObject(string command, PersistentData.State running)
	{
		// The key is shown and selected before the click command runs. click is expected to walk
		// and doubleclick to run, and both are expected to drop the selection and give the
		// key-on-safe comment.
		StartLevel();
		Run("show=inv_key");
		Host.RunFor(1f);
		Scenes.Click("inv_key");
		Run(command + "=safe");
		Host.RunFor(1.5f);
		Assert.Null(Bar().GetSelectedItem());
		Assert.Equal(running, PersistentData.GetState(PersistentData.HERO_IS_RUNNING));
		Assert.Equal("Locked tight.", Text(COMMENT));
	}

	// ---------------------------------------------------------------- inventory

	[Fact]
	public void ShownItemsFadeIntoTheNextSlotOnceAndCanPulsate()
	{
		StartLevel();
		// inv_key is named by both show and create, but the test expects only one slot and only
		// one saved entry for it. The fade takes about 1 s: the alpha is mid-way at 0.5 s and full
		// by 1.1 s.
		Run("show=inv_key|create=inv_coin,inv_key");
		Host.RunFor(0.5f);
		Assert.InRange(ItemAlpha("inv_key"), 0.3f, 0.7f);
		Host.RunFor(0.6f);
		Assert.Equal(1f, ItemAlpha("inv_key"));
		Assert.Equal("inv_key@0 inv_coin@4", Items());
		Assert.Equal("inv_key,inv_coin", PersistentData.GetString(PersistentData.INVENTORY_ITEMS));

		Run("pulsate=inv_coin");
		Host.Frame();
		Assert.True(Anim("inv_coin").IsPlaying("Inventory_item_timemachine_pulsate"));
	}

	[Fact]
	public void SelectedItemUsedOnAnObjectRunsThatPairingsCommentAndAction()
	{
		StartLevel();
		Run("show=inv_key");
		Host.RunFor(1f);
		// The first click selects the key and starts its wave animation, the second click drops
		// it, and the third selects it again before the click on the safe.
		Scenes.Click("inv_key");
		Assert.Equal("inv_key", Bar().GetSelectedItem().name);
		Assert.True(Anim("inv_key").IsPlaying("Inventory_item_wave"));
		Scenes.Click("inv_key");
		Assert.Null(Bar().GetSelectedItem());
		Scenes.Click("inv_key");

		Scenes.Click("safe");
		// The pairing's comment is expected first; after it, the safe_open object is shown and the
		// key is gone from the bar.
		Host.RunFor(1.2f);
		Assert.Equal("It fits!", Text(COMMENT));
		Host.RunFor(3f);
		Assert.True(Shown("safe_open"));
		Assert.Equal(string.Empty, Items());
	}

	[Fact]
	public void RemovedItemFadesOutAndTheBarClosesUp()
	{
		StartLevel();
		Run("show=inv_key,inv_coin");
		Host.RunFor(1.1f);
		Run("remove=inv_key");
		// The saved list is expected to change at once, while the bar keeps the fading key in slot
		// 0 until the fade ends and the coin moves to 0.
		Assert.Equal("inv_coin", PersistentData.GetString(PersistentData.INVENTORY_ITEMS));
		Host.RunFor(0.5f);
		Assert.InRange(ItemAlpha("inv_key"), 0.3f, 0.7f);
		Assert.Equal("inv_key@0 inv_coin@4", Items());
		Host.RunFor(1f);
		Assert.Equal("inv_coin@0", Items());
	}

	[Fact]
	public void BarAndItsButtonsComeBackAfterAReloadAndANewStart()
	{
		StartLevel();
		Run("show=inv_key,inv_coin|disable=hint");
		Host.RunFor(1.1f);
		// A disabled button is expected to be gone from the hierarchy, not merely hidden, and to
		// stay gone after a reload and after a new start.
		Assert.Null(GameObject.Find("buttons/hint"));
		Reload();
		Assert.Equal("inv_key@0 inv_coin@4", Items());

		StartLevel();
		Assert.Equal("inv_key@0 inv_coin@4", Items());
		Assert.Null(GameObject.Find("buttons/hint"));
		Run("enable=hint");
		Assert.NotNull(GameObject.Find("buttons/hint"));
	}

	// ---------------------------------------------------------------- sound and music

	[Fact]
	public void PlayStartsASoundAndStopSoundStopsIt()
	{
		StartLevel();
		Run("play=" + VOICE);
		AudioSource sound = Audio("sound_" + VOICE);
		Assert.True(sound.isPlaying);
		Run("stopsound");
		Assert.False(sound.isPlaying);
	}

	[Theory]
	[InlineData("", 0.5f, 1f, 0f, false)]
	[InlineData(",0.8", 0.8f, 1f, 0f, false)]
	[InlineData(",0.8,0.5", 0.8f, 1f, 0f, true)]
	[InlineData(",0.8,0,0.5", 0.8f, 1.5f, 0f, false)]
	[InlineData(",0.8,0,0,0.1", 0.8f, 1f, 0.1f, false)]
	public void PlaySfxTakesVolumeDelayPitchAndStartTime(string values, float volume, float pitch, float start, bool delayed)
	{
		StartLevel();
		// The optional values after the clip name are, in order, volume, delay, pitch and start
		// time; without them the test expects volume 0.5, pitch 1 and start 0. Only the case with
		// a 0.5 s delay is expected to still sit at its start time one frame later, because it has
		// not begun to play yet.
		Run("playsfx=" + VOICE + values);
		AudioSource sfx = Audio("sound_" + VOICE);
		Assert.Equal(volume, sfx.volume, 3);
		Assert.Equal(pitch, sfx.pitch, 3);
		Assert.Equal(start, sfx.time, 3);
		Host.Frame();
		Assert.Equal(delayed, sfx.time == start);
	}

	[Fact]
	public void RandomPianoNotePlaysOneOfTheFourNotes()
	{
		StartLevel();
		// With a fixed seed, 40 calls are expected to make 40 sources at volume 1 that together
		// use all four piano notes.
		UnityEngine.Random.InitState(5);
		for (int i = 0; i < 40; i++)
		{
			Run("playsfx=randompianonote");
		}
		AudioSource[] notes = Camera.main.GetComponentsInChildren<AudioSource>();
		Assert.Equal(40, notes.Length);
		Assert.All(notes, note => Assert.Equal(1f, note.volume));
		Assert.Equal(new[] { "piano_note_A-tsa", "piano_note_Csharp-tsa", "piano_note_E-tsa", "piano_note_Gsharp-tsa" },
			notes.Select(note => note.clip.name).Distinct().OrderBy(name => name));
	}

	[Fact]
	public void PlayMusicFadesInAndStopMusicStopsOneTrackOrAll()
	{
		StartLevel();
		// The values are volume in percent and fade time in milliseconds. The theme fades to 0.8
		// over 1.5 s, so at 0.75 s it is about half, 0.4, inside 0.35 to 0.45. The second track
		// has no fade and is expected to start at 0.5.
		Run("playmusic=" + THEME + ",80,1500|playmusic=" + VOICE + ",50");
		AudioSource theme = Audio("music_" + THEME), other = Audio("music_" + VOICE);
		Assert.True(theme.isPlaying && theme.loop);
		Assert.Equal(0.5f, other.volume, 3);
		Host.RunFor(0.75f);
		Assert.InRange(theme.volume, 0.35f, 0.45f);
		Host.RunFor(1f);
		Assert.Equal(0.8f, theme.volume, 3);

		// stopmusic with a clip name is expected to stop only that track; without a name it stops
		// every track.
		Run("stopmusic=" + VOICE);
		Assert.False(other.isPlaying);
		Assert.True(theme.isPlaying);
		Run("stopmusic");
		Assert.False(theme.isPlaying);
	}

	[Fact]
	public void LeavingTheGameWithEscapeStopsTheMusic()
	{
		StartLevel();
		Run("playmusic=" + THEME + ",80");
		AudioSource theme = Audio("music_" + THEME);
		Scenes.Key(KeyCode.Escape);
		Assert.False(theme.isPlaying);
	}

	[Fact]
	public void ShownObjectPlaysItsAnimationAndSoundUntilItHasFadedOut()
	{
		StartLevel();
		Animation anim = Anim("fan");
		AudioSource sound = anim.GetComponent<AudioSource>();
		Assert.False(anim.isPlaying || sound.isPlaying);
		Run("show=fan");
		// Showing the fan is expected to start its turn animation and its sound. After hide, both
		// are expected to keep going through the fade (0.3 s in) and to have stopped by 0.8 s.
		Host.RunFor(0.7f);
		Assert.True(anim.IsPlaying("turn") && sound.isPlaying);
		Run("hide=fan");
		Host.RunFor(0.3f);
		Assert.True(anim.IsPlaying("turn") && sound.isPlaying);
		Host.RunFor(0.5f);
		Assert.False(anim.isPlaying || sound.isPlaying);
	}

	[Fact]
	public void DelayedAudioPlaysOnceItsDelayHasPassed()
	{
		StartLevel();
		AudioSource bell = GameObject.Find("bell").GetComponent<AudioSource>();
		Assert.False(bell.isPlaying);
		Host.RunFor(3f);
		Assert.True(bell.isPlaying);
	}

	// ---------------------------------------------------------------- animations

	[Fact]
	public void PlayAnimOnAPlainAnimationPlaysTheSecondClipAfterTheFirst()
	{
		StartLevel();
		Run("playanim=statue,spin,rest");
		// With 0.5 s clips, spin is expected at 0.3 s and rest, without spin, at 0.8 s.
		Host.RunFor(0.3f);
		Assert.True(Anim("statue").IsPlaying("spin") && !Anim("statue").IsPlaying("rest"));
		Host.RunFor(0.5f);
		Assert.True(Anim("statue").IsPlaying("rest") && !Anim("statue").IsPlaying("spin"));
	}

	[Fact]
	public void PlayAnimOnACharacterWavesThenLoopsIdleAlsoAfterANewStart()
	{
		StartLevel();
		Run("playanim=npc,wave,idle");
		Host.RunFor(0.3f);
		Assert.True(Anim("npc").IsPlaying("wave"));
		Host.RunFor(2f);
		Assert.True(Anim("npc").IsPlaying("idle") && !Anim("npc").IsPlaying("wave"));

		// The idle loop is expected to come back after a new start, so the game must have saved
		// it.
		StartLevel();
		Assert.True(Anim("npc").IsPlaying("idle"));
	}

	[Theory]
	[InlineData(LayoutType.TABLET, "wave", "idle")]
	[InlineData(LayoutType.PHONE, "wave_phone", "idle_phone")]
	public void PlayDeviceAnimPlaysThePhoneClipsOnThePhoneLayout(LayoutType layout, string single, string loop)
	{
		StartLevel();
		// The PC build always takes the tablet layout; Game.Awake sets it again at the next start.
		typeof(Game).GetProperty("LAYOUT").SetValue(null, layout);
		// The same command is expected to play wave and idle on the tablet layout and their
		// "_phone" clips on the phone layout.
		Run("playdeviceanim=npc,wave,idle");
		Host.RunFor(0.3f);
		Assert.True(Anim("npc").IsPlaying(single));
		Host.RunFor(1f);
		Assert.True(Anim("npc").IsPlaying(loop));
	}
}
