/*
 * Holds the game's global static state and startup logic on one MonoBehaviour that persists across
 * scenes: build flags, the active input mode, the screen layout, chapter and episode unlock
 * progress, and the selected language. Awake picks a starting input mode and layout from VERSION
 * and the screen. Start then seeds unlocks from the episodes table and stored data, restores the
 * saved language and starts the tracker session. Chapters are numbered across all episodes (1 to 5
 * in episode one, 6 to 10 in episode two), and the unlock methods convert between that global
 * number and each episode's stored counter. Unlocks are saved through PersistentData, mirrored to
 * the iCloud and Steam cloud controllers, and announced through onUnlockedChaptersChange.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

////////////////////////////////////////////////////////////////////
//
// Game.cs
//
// This script is the main class of the game.
//
// Attach it to the Game GameObject.
//
////////////////////////////////////////////////////////////////////

public class Game : MonoBehaviour
{
	/////////
	// Static
	/////////
	public static readonly EncryptionMode ENCRYPTION_MODE = EncryptionMode.AES;
	/// <summary>
	/// Fixed build target that every platform branch in this class tests. Awake uses it to pick the
	/// analytics key, the starting input mode and the layout, and IsAPCVersion and
	/// IsAConsoleVersion read it too.
	/// </summary>
	public static readonly VersionType VERSION = VersionType.PC;
	/// <summary>
	/// Set only in Awake, and only for some VERSION values. For PC, console and Windows Phone
	/// builds it is never assigned and stays null.
	/// </summary>
	public static string FLURRY_KEY { get; private set; }
	public static string STORE_KEY { get; private set; }

	public static readonly GameType GAME_TYPE = GameType.FULL_GAME;
	
	/// <summary>
	/// Decided once in Awake from VERSION, the editor flag and the screen size and DPI. It cannot
	/// change afterwards because the setter is private.
	/// </summary>
	public static LayoutType LAYOUT { get; private set; }

	public static ChapterSelectionType CHAPTER_SELECTION_TYPE = ChapterSelectionType.PC;
	
	public static SplashScreens SPLASH_TYPE = SplashScreens.RENRINEX_MERIDIAN;

	public static bool IsAPCVersion
	{
		get { return VERSION == VersionType.PC; }
	}

	public static bool IsAConsoleVersion
	{
		get { return VERSION == VersionType.XBOX || VERSION == VersionType.PLAYSTATION || VERSION == VersionType.OUYA; }
	}

	/// <summary>
	/// Assigned from outside this class. IsInMenuMode treats a null hero as being in menus.
	/// </summary>
	public static HeroController Hero {get; set;}

	/// <summary>
	/// True either when no hero is set or when the current hero is a chapter hero, so both cases
	/// count as menu mode for callers.
	/// </summary>
	public static bool IsInMenuMode
	{
		get
		{
			return Hero == null || Hero.IsChapterHero;
		}
	}

	public static readonly bool DEBUG_BUILD = false;
	public static readonly bool STEAM_BUILD = true;
	public static readonly bool DISABLE_SAVING = false;

	/// <summary>
	/// Unlike DISABLE_VOICE_SOUNDS_BUTTON below, this is not readonly, so other code can switch it
	/// at runtime.
	/// </summary>
	public static bool DISABLE_VOICE_SOUNDS = false;
	public static readonly bool DISABLE_VOICE_SOUNDS_BUTTON = false;
	
	public static readonly bool DISABLE_EMOTION_SOUNDS = false;

	public static readonly bool CLEAR_PLAYERPREFS_AT_START = false;
	
	public static readonly bool UNLOCK_ALL_CHAPTERS_AND_EPISODES = false; 
	
	/// <summary>
	/// Not readonly because Update flips it when a debug build sees the space key released.
	/// </summary>
	public static bool VIDEO_RECORDING_BUILD = false;
	
	public static readonly uint STEAM_APP_ID = 0u;
	/// <summary>
	/// Shared chapter-title character size, used by most entries in the languages table below.
	/// </summary>
	public static readonly float HD_FONT_CHARACTER_SIZE = 0.3333f;

	/// <summary>
	/// Scene names are kept as strings so they can be passed to scene loading. The PC and merged
	/// variants are separate pairs of title and chapter scenes.
	/// </summary>
	public static readonly string PC_TITLE_SCENE = "pc_title";
	public static readonly string PC_CHAPTERS_SCENE = "pc_chapters";

	public static readonly string MERGED_TITLE_SCENE = "merged_title";
	public static readonly string MERGED_CHAPTERS_SCENE = "merged_chapters";

	public static readonly string EPISODES_SCENE = "episodes";

	public static readonly string TOMATO = "ENCRYPTION_KEY_PLACEHOLDER_32CHR";

	public static readonly string MORE_GAMES_URL = "http://moregames.example/cross/ajax.php";

	public static readonly string PREORDER_SKU = "tsa_e2_preorder";

	public static readonly string GAME_ROOT_SCENE_NAME = "game_level_root";

	public static readonly string PC_PREFIX = "pc_";
	
	
	//////////////
	// Properties
	//////////////
	#region Properties


	public static bool IsUsingMouse
	{
		// All three IsUsing properties read the private field, so they reflect the value after any
		// tablet-mode coercion done in the CurrentUserInteraction setter.
		get { return currentInteractionType == UserInteractionType.MOUSE; }
	}

	public static bool IsUsingConsole
	{
		get { return currentInteractionType == UserInteractionType.CONSOLE; }
	}

	public static bool IsUsingTouch
	{
		get { return currentInteractionType == UserInteractionType.TOUCH; }
	}

	public static bool IsUsingMouseOrConsole
	{
		get { return (IsUsingMouse || IsUsingConsole); }
	}

	public static UserInteractionType CurrentUserInteraction
	{
		get { return currentInteractionType; }
		// A redundant assignment does nothing: no buttons are resized and console mode is not
		// touched. currentInteractionType starts as TOUCH, so Awake assigning TOUCH on touch
		// builds has no effect at all.
		set
		{
			if (currentInteractionType != value)
			{
				// Mouse input is redirected to touch when the device reports a two-in-one tablet
				// mode. A null mode means none is known, and then mouse is kept.
				if (value == UserInteractionType.MOUSE)
				{
					TwoInOneUtil.TwoInOneMode? mode = TwoInOneUtil.Mode;
					if (mode != null && mode == TwoInOneUtil.TwoInOneMode.Tablet)
					{
						value = UserInteractionType.TOUCH;

						// The value was rewritten to TOUCH, so this checks again. If touch is
						// already active, nothing else should run.
						if (currentInteractionType == value)
						{
							return;
						}
					}
				}

				// The field is stored before buttons are refreshed, so that UpdateButtonSize sees
				// the new mode when it reads it.
				currentInteractionType = value;

				// Finds every live UserInteractionScaleScript in the loaded scenes and resizes
				// each one for the new input mode. Objects created later are not included here.
				UserInteractionScaleScript[] buttons = GameObject.FindObjectsOfType<UserInteractionScaleScript>();

				foreach (UserInteractionScaleScript b in buttons)
				{
					b.UpdateButtonSize(false);
				}

				// Keeps ConsoleController in step with the new mode. Only CONSOLE turns console
				// mode on, and MOUSE and TOUCH turn it off only if it is currently on. A null
				// controller is skipped.
				switch (currentInteractionType)
				{
					case UserInteractionType.CONSOLE:
					{
						if (ConsoleController.Instance != null)
							ConsoleController.Instance.IsInConsoleMode = true;
					}
					break;

					case UserInteractionType.MOUSE:
					{
						if ((ConsoleController.Instance != null) && (ConsoleController.Instance.IsInConsoleMode))
							ConsoleController.Instance.IsInConsoleMode = false;
					}
					break;
				
					case UserInteractionType.TOUCH:
					{
						if ((ConsoleController.Instance != null) && (ConsoleController.Instance.IsInConsoleMode))
							ConsoleController.Instance.IsInConsoleMode = false;
					}
					break;

					default:
					{
						Debug.LogError("(Game) - Error: Unknown value: " + currentInteractionType.ToString());
					}
					break;
				}
			}
		}
	}

	
	// quick and dirty
	public static bool HasPlayedBefore
	{
		// Reads PlayerPrefs directly with -1 as the default, so any stored current chapter, even
		// 0, counts as having played before.
		get { return PlayerPrefs.GetInt(PersistentData.CURRENT_CHAPTER, -1) != -1; }
	}
	
	/// <summary>
	/// The highest unlocked global chapter number. It is read from episode two's counter once
	/// episode two is unlocked, and from episode one's counter otherwise.
	/// </summary>
	public static int UnlockedChapters
	{
		get
		{
			string playerPref = IsEpisodeUnlocked(Episode.EPISODE_TWO) == true ? PersistentData.EP_TWO_UNLOCKED_CHAPTERS : PersistentData.EP_ONE_UNLOCKED_CHAPTERS;
			// A missing or zero counter is raised to 1, so chapter 1 always counts as unlocked.
			// For example, a stored value of 0 gives 1, and a stored 7 gives 7.
			return Mathf.Max(1, PersistentData.GetInt(playerPref));
		}
	}
	
	public static int CurrentChapter
	{
		// The saved chapter is kept between 1 and UnlockedChapters. For example, a saved 9 with 6
		// chapters unlocked returns 6, and a saved 0 returns 1.
		get { return Mathf.Clamp(PersistentData.GetInt(PersistentData.CURRENT_CHAPTER), 1, UnlockedChapters); }
	}
	
	/// <summary>
	/// Total of the chapters field of every episode. With the table below, 5 + 5 = 10.
	/// UnlockChapter uses this total as its upper clamp.
	/// </summary>
	public static int MaxNumberOfChapters
	{
		get
		{
			int total = 0;
			foreach (Game.EpisodeInfo oneEpisode in episodes.Values)
			{
				total += oneEpisode.chapters;
			}
			return total;
		}
	}
	
	#endregion
	
	
	////////////
	// Methods.
	////////////
	#region Methods
	#region Mono

	private void Awake()
	{
		// Keeps this object, and with it the Game component, alive when scenes change.
		GameObject.DontDestroyOnLoad(gameObject);

		// Each platform branch sets the analytics key, and on Android the store key, plus the
		// first input mode. Any VERSION not listed falls into the final branch: an empty key and
		// touch input.
		if (VERSION == VersionType.AMAZON)
		{
			FLURRY_KEY = "YOUR_FLURRY_API_KEY_AMAZON";
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.ANDROID)
		{
			FLURRY_KEY = "YOUR_FLURRY_API_KEY_ANDROID";
			STORE_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.BLACKBERRY)
		{
			FLURRY_KEY = "YOUR_FLURRY_API_KEY_BLACKBERRY";
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.IOS)
		{
			FLURRY_KEY = "YOUR_FLURRY_API_KEY_IOS";
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.OUYA)
		{
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.PC)
		{
			CurrentUserInteraction = UserInteractionType.MOUSE;
		}
		else if (VERSION == VersionType.PLAYSTATION)
		{
			CurrentUserInteraction = UserInteractionType.CONSOLE;
		}
		else if (VERSION == VersionType.WP8_PHONE)
		{
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.WP8_STORE)
		{
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else if (VERSION == VersionType.XBOX)
		{
			CurrentUserInteraction = UserInteractionType.CONSOLE;
		}
		else if (VERSION == VersionType.THUMBSTAR)
		{
			FLURRY_KEY = "YOUR_FLURRY_API_KEY_THUMBSTAR";
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}
		else
		{
			FLURRY_KEY = string.Empty;
			CurrentUserInteraction = UserInteractionType.TOUCH;
		}

		// Width over height in pixels. For example, 2048 x 1536 gives about 1.33, and 1920 x 1080
		// gives about 1.78.
		float aspectRatio = (float)Screen.width / (float)Screen.height;

		// Screen height in inches: pixels divided by dots per inch. For example, 1080 pixels at
		// 400 dpi gives 2.7.
		float physicalHeight = Screen.height / Screen.dpi;
		
		// This check comes first, so a DPI of 0, which would make physicalHeight invalid, never
		// reaches the threshold tests. PC and editor runs also always get the tablet layout and a
		// hidden system cursor.
		if((VERSION == VersionType.PC) || (Application.isEditor) || (Screen.dpi == 0))
		{
			LAYOUT = LayoutType.TABLET;
			
			Cursor.visible = false;
		}
		else if(aspectRatio < TABLET_PHONE_ASPECT_THRESHOLD)
		{
			// Screens narrower than 1.5:1 get the tablet layout. A 4:3 screen at 1.33 lands here
			// whatever its size.
			LAYOUT = LayoutType.TABLET;
		}
		else if(physicalHeight > TABLET_THRESHOLD)
		{
			// Wide screens are tablets only if they are taller than 5 inches. For example, 1920 x
			// 1080 at 400 dpi is 2.7 inches and falls through to PHONE.
			LAYOUT = LayoutType.TABLET;
		}
		else
		{
			LAYOUT = LayoutType.PHONE;
		}

		if(DEBUG_BUILD == true)
		{
			Debug.Log("(Game) - CHOOSING MODE...\n"
				+ "  Version: " + VERSION.ToString() + "\n"
				+ "  Layout: " + LAYOUT.ToString() + "\n"
				+ "  DPI: " + Screen.dpi + "\n"
				+ "  Height: " + Screen.height + "\n"
				+ "  Aspect: " + aspectRatio + "\n"
				+ "  PhysicalHeight: " + physicalHeight + "\n"
				+ "  PhoneAspectThreshold: " + (aspectRatio) + " > " + TABLET_PHONE_ASPECT_THRESHOLD + " (" + (aspectRatio > TABLET_PHONE_ASPECT_THRESHOLD) + ")\n"
				+ "  HeightThreshold: " + physicalHeight + " > " + TABLET_THRESHOLD + " (" + (physicalHeight > TABLET_THRESHOLD) + ")"
			);
		}
	}

	/// <summary>
	/// Hides the system cursor again whenever focus changes, using the same condition that Awake
	/// uses to hide it.
	/// </summary>
	private void OnApplicationFocus(bool hasFocus)
	{
		if((VERSION == VersionType.PC) || (Application.isEditor) || (Screen.dpi == 0))
		{
			Cursor.visible = false;
		}
	}

	public void Start()
	{
		// Runs before any unlock logic below, so a debug wipe leaves unlock progress at its
		// starting values before the first chapters are unlocked again.
		if(CLEAR_PLAYERPREFS_AT_START == true)
		{
			PlayerPrefs.DeleteAll();
		}
		
		if(UNLOCK_ALL_CHAPTERS_AND_EPISODES == true)
		{
			// Unlock all chapters
			foreach (KeyValuePair<Episode, Game.EpisodeInfo> oneEpisode in episodes)
			{
				// Unlocks the last global chapter of each episode. With the table below that is
				// UnlockChapter(5) and then UnlockChapter(10).
				UnlockChapter(oneEpisode.Value.chapters + oneEpisode.Value.prevChapters);
			}
			
			// Unlock all episode
			UnlockEpisode(Episode.EPISODE_TWO);
		}
		else
		{
			// Unlock the first chapter of each episode
			foreach (KeyValuePair<Episode, Game.EpisodeInfo> oneEpisode in episodes)
			{
				// Unlocks the first global chapter of each episode, chapters 1 and 6, whether or
				// not episode two is owned. UnlockChapter only writes a counter when it grows, so
				// saved progress is never lowered here.
				UnlockChapter(oneEpisode.Value.prevChapters + 1);
			}

			// Restores the purchase flag saved by an earlier UnlockEpisode call, which sets the
			// in-memory unlocked flag back to true for this session.
			if (PersistentData.GetInt(PersistentData.EPISODE_TWO_UNLOCKED) == 1)
			{
				UnlockEpisode(Episode.EPISODE_TWO);
			}
			else
			{
				// send locked message
				PushNotificationsController.SendPurchaseStatus(false);
			}
		}

		// The saved language name is uppercased before the check. Enum.IsDefined compares names
		// case-sensitively, so this makes it match the uppercase GameLanguage member names.
		string lang = PersistentData.GetString(PersistentData.LANGUAGE);
		lang = lang.ToUpper();
		
		// If the stored text names no member, LANGUAGE keeps its English default and
		// HasSelectedALanguage stays false.
		hasSelectedALanguage = Enum.IsDefined(typeof(GameLanguage), lang);
		
		if(hasSelectedALanguage == true)
		{
			LANGUAGE = (GameLanguage)Enum.Parse(typeof(GameLanguage), lang);
		}
		else if(DEBUG_BUILD == true)
		{
			Debug.Log("(Game) - User has not selected a language.");
		}
		
		// Called only after unlocks and the language are restored, so any events logged during
		// those steps happen before the session starts.
		Tracker.StartSession();
	}
	
	protected void Update()
	{
		// Debug-only toggle of VIDEO_RECORDING_BUILD. Switching it on from off also hides the game
		// cursor through CursorController, if one exists.
		if((DEBUG_BUILD == true) && (Input.GetKeyUp(KeyCode.Space)))
		{
			if((VIDEO_RECORDING_BUILD == false) && (CursorController.Instance != null))
			{
				CursorController.Instance.SwitchCursor(CursorType.HIDDEN);
			}
			
			VIDEO_RECORDING_BUILD = !VIDEO_RECORDING_BUILD;
		}
	}

	protected void OnDestroy()
	{
		// The event is static, so its subscribers would otherwise stay attached after this object
		// is destroyed. This line removes every handler.
		onUnlockedChaptersChange = null;
	}

	#endregion
	
	/// <summary>
	/// Marks an episode as owned: saves the flag, updates the episodes table, mirrors the unlock to
	/// both cloud controllers, reports the purchase, and then unlocks chapters so the new episode
	/// can be reached.
	/// </summary>
	public static void UnlockEpisode(Episode episodeToUnlock)
	{
		string episodePlayerPref = string.Empty;
		
		switch(episodeToUnlock)
		{
			// Episode one is unlocked in the table from the start, so this call returns without
			// saving anything or sending any notification.
			case Episode.EPISODE_ONE:
			{
				return;
			}
			
			case Episode.EPISODE_TWO:
			{
				episodePlayerPref = PersistentData.EPISODE_TWO_UNLOCKED;
			}
			break;
			
			default:
			{
				Debug.LogError("(Game) - Error: Unknown episode: " + episodeToUnlock.ToString() + ".");
				return;
			}
		}

		if(Game.DEBUG_BUILD == true)
		{
			Debug.Log("(Game) - Unlocking episode " + episodeToUnlock.ToString() + " in PlayerPrefs.");
		}
		
		// Saving right away means a later Start reads the flag back and calls this method again.
		PersistentData.SetInt(episodePlayerPref, 1);
		PersistentData.Save();

		// The in-memory flag that IsEpisodeUnlocked and UnlockedChapters read. Without it, episode
		// two would stay locked until the next Start.
		episodes[episodeToUnlock].unlocked = true;

		iCloudController.GetInstance().UnlockEpisode(episodeToUnlock);
		SteamCloudController.UnlockEpisode(episodeToUnlock);

		PushNotificationsController.SendPurchaseStatus(true);

		// Earlier episodes are found by enum order. For EPISODE_TWO this unlocks episode one's
		// last chapter with UnlockChapter(0 + 5), so ownership also opens every chapter that comes
		// before it.
		foreach (Episode episode in HelperFuncs.EnumToList<Episode>())
		{
			if(episode < episodeToUnlock)
			{
				UnlockChapter(episodes[episode].prevChapters + episodes[episode].chapters);
			}
		}

		// Then opens the first chapter of the unlocked episode. For EPISODE_TWO this is
		// UnlockChapter(5 + 1), which is chapter 6.
		UnlockChapter(episodes[episodeToUnlock].prevChapters + 1);
	}
	
	/// <summary>
	/// Takes a global chapter number and raises the stored counter of the episode that holds it,
	/// never lowering it. The cloud controllers are called whether or not anything changed locally.
	/// </summary>
	public static void UnlockChapter(int chapterToUnlock)
	{
		if(Game.DEBUG_BUILD == true)
		{
			Debug.Log("(Game) - UnlockChapter(" + chapterToUnlock + ")");
		}
		
		int maxChapters = Game.MaxNumberOfChapters;
		// True only when the request is past the last chapter. For example, 11 against a total of
		// 10 sets the flag, and the request is then clamped to 10. The flag is passed only to the
		// iCloud call; the Steam call always gets false.
		bool cloudSync = chapterToUnlock > maxChapters;

		// A request of 0 or less becomes 1, and one above the total becomes the total, so
		// GetEpisode always receives a number inside some episode.
		chapterToUnlock = Mathf.Clamp(chapterToUnlock, 1, maxChapters);
		
		Episode episode = Game.GetEpisode(chapterToUnlock);
		// The stored counter for that episode. If nothing is stored yet, GetUnlockedChapters
		// reports 1.
		int currentlyUnlockedChapter = Game.GetUnlockedChapters(episode);
		// Only a higher chapter writes anything. For example, Start's UnlockChapter(6) on fresh
		// data compares 6 against 1 and unlocks it. A second call then compares 6 against 6 and
		// skips the write.
		bool shouldUnlock = chapterToUnlock > currentlyUnlockedChapter;
		
		if(shouldUnlock == true)
		{
			int prevChaptersInEpisode = episodes[episode].prevChapters;
			int nextChaptersInEpisode = prevChaptersInEpisode + episodes[episode].chapters;

			// Keeps the value inside the episode's range of prevChapters to prevChapters +
			// chapters. For episode two that is 5 to 10, so 6 stays 6.
			chapterToUnlock = Mathf.Clamp(chapterToUnlock, prevChaptersInEpisode, nextChaptersInEpisode);

			string episodePlayerPref = string.Empty;

			switch(episode)
			{
				case Episode.EPISODE_ONE:
				{
					episodePlayerPref = PersistentData.EP_ONE_UNLOCKED_CHAPTERS;
				}
				break;

				case Episode.EPISODE_TWO:
				{
					episodePlayerPref = PersistentData.EP_TWO_UNLOCKED_CHAPTERS;
				}
				break;

				default:
				{
					Debug.LogError("Game - Error: Unknown Episode: " + episode.ToString() + ".");
					return;
				}
			}
			
			if (Game.DEBUG_BUILD == true)
			{
				Debug.Log("(Game) ===>>>> Unlocking chapter " + chapterToUnlock + " in " + episode.ToString() + " (Prev value:"+currentlyUnlockedChapter+") in PlayerPrefs.");
			}

			// Each episode stores a global chapter number, not a number counted from its own first
			// chapter. Episode two's counter holds 6 to 10.
			PersistentData.SetInt(episodePlayerPref, chapterToUnlock);
			PersistentData.Save();

			Tracker.LogEvent("unlock", "chapter", "" + chapterToUnlock);
			
			// Raised only when a counter actually rose, with the episode whose counter changed.
			if (onUnlockedChaptersChange != null)
			{
				// Send Notification to update the UI
				onUnlockedChaptersChange(episode);
			}
		}

		// Both cloud calls run after every request, even when nothing changed locally, and they
		// get the clamped chapter and its episode.
		iCloudController.GetInstance().UnlockChapter(episode, chapterToUnlock, cloudSync);
		SteamCloudController.UnlockChapter(episode, chapterToUnlock, false);
	}
	
	/// <summary>
	/// Episodes missing from the table count as locked. For the others, this returns the flag that
	/// UnlockEpisode sets at runtime.
	/// </summary>
	public static bool IsEpisodeUnlocked(Episode episodeToCheck)
	{
		if( !episodes.ContainsKey(episodeToCheck) )
		{
			return false;
		}
		
		return episodes[episodeToCheck].unlocked;
	}

	/// <summary>
	/// Returns the global chapter number stored for the episode. An unknown episode logs an error
	/// and returns 0.
	/// </summary>
	public static int GetUnlockedChapters(Episode episode)
	{
		string episodePlayerPref = string.Empty;

		switch(episode)
		{
			case Episode.EPISODE_ONE:
			{
				episodePlayerPref = PersistentData.EP_ONE_UNLOCKED_CHAPTERS;
			}
			break;

			case Episode.EPISODE_TWO:
			{
				episodePlayerPref = PersistentData.EP_TWO_UNLOCKED_CHAPTERS;
			}
			break;

			default:
			{
				Debug.LogError("(Game) - Error: Unknown Episode: " + episode.ToString() + ".");
				return 0;
			}
		}
		
		int unlockedNumber = PersistentData.GetInt(episodePlayerPref);
		// Zero, which covers nothing having been stored yet, is reported as 1. This also applies
		// to episode two, so its reading before any unlock is 1.
		return ((unlockedNumber == 0) ? 1 : unlockedNumber);
	}
	
	/// <summary>
	/// Finds the episode whose range of global chapters contains the number. The lower end is
	/// excluded and the upper end included, so chapter 5 belongs to episode one and chapter 6 to
	/// episode two.
	/// </summary>
	public static Episode GetEpisode(int chapterNumber)
	{
		foreach (KeyValuePair<Episode, Game.EpisodeInfo> oneEpisode in episodes)
		{
			if ( (chapterNumber > oneEpisode.Value.prevChapters) && (chapterNumber <= oneEpisode.Value.chapters + oneEpisode.Value.prevChapters) )
			{
				return oneEpisode.Key;
			}
		}

		// Numbers outside every range, such as 0 or 11, log an error and fall back to episode one
		// instead of throwing.
		Debug.LogError("(Game) - Error: Unable to find the episode number for chapter: " + chapterNumber + ".");
		return Episode.EPISODE_ONE;
	}
	
	public static bool HasSelectedALanguage()
	{
		return hasSelectedALanguage;
	}

	/// <summary>
	/// One entry per supported language. It holds the display name, language code, body-text font
	/// and material, and separate fonts, materials and sizes for chapter titles and chapter
	/// numbers. All values come from the languages table below.
	/// </summary>
	[Serializable]
	public class LanguageInfo
	{
		public string name;
		public GameLanguage language;
		public string code;
		public string font;
		public float fontMultiplier;
		public string material;
		public float chapterTitleCharacterSize;
		public string chapterTitleFont;
		public string chapterTitleMaterial;
		public float chapterTitleNumberCharacterSize;
		public string chapterTitleNumberFont;
		public string chapterTitleNumberMaterial;
		public float lineSpacing;
		public float charTime;
	}

	/// <summary>
	/// Keyed by the lowercase name of each GameLanguage member. GetSelectedLanguageInfo finds
	/// entries by lowercasing LANGUAGE, so each key must match a member name exactly, including its
	/// spelling.
	/// </summary>
	private static Dictionary<string, LanguageInfo> languages = new Dictionary<string, LanguageInfo>()
	{
		{
			"english", new LanguageInfo()
			{
				language = GameLanguage.ENGLISH,

				name = "English",

				code = "en",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",
				
				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"spanish", new LanguageInfo()
			{
				language = GameLanguage.SPANISH,

				name = "Spanish",

				code = "es",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_helvetica_heavy",
				chapterTitleMaterial = "mat_helvetica_heavy",

				chapterTitleNumberCharacterSize = 0.7f,
				chapterTitleNumberFont = "font_helvetica_bold_large",
				chapterTitleNumberMaterial = "mat_helvetica_bold_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"german", new LanguageInfo()
			{
				language = GameLanguage.GERMAN,

				name = "German",

				code = "de",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_helvetica_heavy",
				chapterTitleMaterial = "mat_helvetica_heavy",

				chapterTitleNumberCharacterSize = 0.7f,
				chapterTitleNumberFont = "font_helvetica_bold_large",
				chapterTitleNumberMaterial = "mat_helvetica_bold_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"russian", new LanguageInfo()
			{
				language = GameLanguage.RUSSIAN,

				name = "Russian",

				code = "ru",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = 0.9f,
				chapterTitleFont = "Roboto-Bold",
				chapterTitleMaterial = "mat_Roboto-Bold",

				chapterTitleNumberCharacterSize = 0.8f,
				chapterTitleNumberFont = "Roboto-Bold",
				chapterTitleNumberMaterial = "mat_Roboto-Bold",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"ukranian", new LanguageInfo()
			{
				language = GameLanguage.UKRANIAN,

				name = "Ukranian",

				code = "uk",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = 0.9f,
				chapterTitleFont = "Roboto-Bold",
				chapterTitleMaterial = "mat_Roboto-Bold",

				chapterTitleNumberCharacterSize = 0.8f,
				chapterTitleNumberFont = "Roboto-Bold",
				chapterTitleNumberMaterial = "mat_Roboto-Bold",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"italian", new LanguageInfo()
			{
				language = GameLanguage.ITALIAN,

				name = "Italian",

				code = "it",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"portuguese", new LanguageInfo()
			{
				language = GameLanguage.PORTUGUESE,

				name = "Portuguese",

				code = "pt",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_helvetica_heavy",
				chapterTitleMaterial = "mat_helvetica_heavy",

				chapterTitleNumberCharacterSize = 0.7f,
				chapterTitleNumberFont = "font_helvetica_bold_large",
				chapterTitleNumberMaterial = "mat_helvetica_bold_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"french", new LanguageInfo()
			{
				language = GameLanguage.FRENCH,

				name = "French",

				code = "fr",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_helvetica_heavy",
				chapterTitleMaterial = "mat_helvetica_heavy",

				chapterTitleNumberCharacterSize = 0.7f,
				chapterTitleNumberFont = "font_helvetica_bold_large",
				chapterTitleNumberMaterial = "mat_helvetica_bold_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"japanese", new LanguageInfo()
			{
				language = GameLanguage.JAPANESE,

				name = "Japanese",

				code = "jp",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"turkish", new LanguageInfo()
			{
				language = GameLanguage.TURKISH,

				name = "Turkish",

				code = "tr",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"catalan", new LanguageInfo()
			{
				language = GameLanguage.CATALAN,

				name = "Catalan",

				code = "ca",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"brazilian", new LanguageInfo()
			{
				language = GameLanguage.BRAZILIAN,

				name = "Brazilian",

				code = "br",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"chinese", new LanguageInfo()
			{
				language = GameLanguage.CHINESE,

				name = "Chinese",

				code = "cn",

				font = "font_chinese",
				material = "mat_chinese",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_chinese_large",
				chapterTitleMaterial = "mat_chinese_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_chinese_large",
				chapterTitleNumberMaterial = "mat_chinese_large",

				fontMultiplier = 1f,

				charTime = 0.065f,

				lineSpacing = 0.8f
			}
		},

		{
			"dutch", new LanguageInfo()
			{
				language = GameLanguage.DUTCH,

				name = "Dutch",

				code = "nl",

				font = "font_helvetica_bold_large",
				material = "mat_helvetica_bold_large",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_mat_silentage_large",
				chapterTitleMaterial = "mat_silentage_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_mat_silentage_large",
				chapterTitleNumberMaterial = "mat_silentage_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"farsi", new LanguageInfo()
			{
				language = GameLanguage.FARSI,

				name = "Farsi",

				code = "fa",

				font = "font_farsi_B_Yekan",
				material = "mat_farsi_B_Yekan",

				chapterTitleCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleFont = "font_farsi_B_Yekan_large",
				chapterTitleMaterial = "mat_farsi_B_Yekan_large",

				chapterTitleNumberCharacterSize = HD_FONT_CHARACTER_SIZE,
				chapterTitleNumberFont = "font_farsi_B_Yekan_large",
				chapterTitleNumberMaterial = "mat_farsi_B_Yekan_large",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},

		{
			"polish", new LanguageInfo()
			{
				language = GameLanguage.POLISH,

				name = "Polish",
				
				code = "pl",

				font = "arialbd",
				material = "mat_arialbd",

				chapterTitleCharacterSize = 0.9f,
				chapterTitleFont = "arialbd",
				chapterTitleMaterial = "mat_arialbd",

				chapterTitleNumberCharacterSize = 0.8f,
				chapterTitleNumberFont = "arialbd",
				chapterTitleNumberMaterial = "mat_arialbd",

				fontMultiplier = 1f,

				charTime = 0.05f,

				lineSpacing = 1.1f,
			}
		},
	};
	
	/// <summary>
	/// Builds a new list from the table's values on each call, so callers can change the list
	/// without touching the table.
	/// </summary>
	public static List<LanguageInfo> GetAllLanguages()
	{
		List<LanguageInfo> toReturn = new List<LanguageInfo>();
		foreach (var pair in languages)
		{
			toReturn.Add(pair.Value);
		}
		return toReturn;
	}
	
	/// <summary>
	/// Updates the in-memory language and flag, and saves the uppercase name that Start expects to
	/// read back. CommentsParser.Reset is called last, after the new language is in place.
	/// </summary>
	public static void SetSelectedLanguage(GameLanguage lang)
	{
		LANGUAGE = lang;
		hasSelectedALanguage = true;

		PersistentData.SetString(PersistentData.LANGUAGE, lang.ToString().ToUpper());

		CommentsParser.Reset ();
	}
	
	public static LanguageInfo GetSelectedLanguageInfo()
	{
		LanguageInfo toReturn = null;
		// For example, GameLanguage.ENGLISH becomes the key "english". A member with no entry logs
		// a message and gets English settings instead of null.
		if (!languages.TryGetValue (LANGUAGE.ToString().ToLower(), out toReturn))
		{
			Debug.Log("Error: Unable to find language: '" + LANGUAGE.ToString() + "'");
			return languages["english"];
		}
		return toReturn;
	}

	public static GameLanguage GetSelectedLanguage()
	{
		return (LANGUAGE);
	}
	#endregion

	/// <summary>
	/// Raised by UnlockChapter with the episode whose chapter counter rose. Being static, it stays
	/// shared across scenes until OnDestroy clears it.
	/// </summary>
	public static event Action<Episode> onUnlockedChaptersChange = null;

	/////////////
	// Subclasses
	/////////////
	#region Subclasses
	public class EpisodeInfo
	{
		public string sku;
		public string originalSku;
		public string name;
		public string chineseName;
		public string description;
		public int episodeNumber;
		/// <summary>
		/// The number of chapters in this episode. Summed over all episodes, these give
		/// MaxNumberOfChapters.
		/// </summary>
		public int chapters;
		/// <summary>
		/// The total chapters of all earlier episodes, so this episode covers global chapters
		/// prevChapters + 1 to prevChapters + chapters.
		/// </summary>
		public int prevChapters;
		/// <summary>
		/// The initial value comes from the table below. UnlockEpisode sets it to true at runtime,
		/// and Start does so again from saved data.
		/// </summary>
		public bool unlocked;
		public string titleScene;
		public string montageScene;
		public string chaptersScene;
	}
	#endregion

	public static readonly string bundleID = "dk.lorvario.win.thesilentage";
	public static readonly string bundleIDScriptPath = "Assets/scripts/GameBundleID.cs";
	public static readonly string bundleVersionScriptPath = "Assets/scripts/GameBundleVersion.cs";

	public static readonly string androidBundleID = "dk.lorvario.android.thesilentage";
	public static readonly string androidBazaarBundleID = "dk.lorvario.android.bazaar.thesilentage";
	public static readonly string androidMyketBundleID = "dk.lorvario.android.myket.thesilentage";
	public static readonly string androidThumbstarBundleID = "dk.lorvario.android.thumbstar.thesilentage";
	public static readonly string amazonBundleID = "dk.lorvario.amazon.thesilentage";
	public static readonly string blackberryBundleID = "dk.lorvario.blackberry.thesilentage";
	public static readonly string iosBundleID = "dk.lorvario.ios.thesilentage";
	public static readonly string tvosBundleID = "dk.lorvario.tvos.thesilentage";
	public static readonly string wp8BundleID = "dk.lorvario.wp8.thesilentage";
	public static readonly string winStoreBundleID = "dk.lorvario.winstore.thesilentage";
	public static readonly string webBundleID = "dk.lorvario.web.thesilentage";
	public static readonly string osxBundleID = "dk.lorvario.osx.thesilentage";
	public static readonly string linuxBundleID = "dk.lorvario.linux.thesilentage";
	public static readonly string windowsBundleID = "dk.lorvario.win.thesilentage";
	public static readonly string oneplayBundleID = "dk.lorvario.oneplay.thesilentage";
	public static readonly string ninplayBundleID = "dk.lorvario.ninplay.thesilentage";
	public static readonly string chineseIosBundleID = "com.thesilentage.tsachina";
	public static readonly string taiwaneseIosBundleID = "com.thesilentage.tsataiwan";
	public static readonly string seasiaIosBundleID = "com.thesilentage.tsaseasia";
	public static readonly string bundleVersion = "2.1";

	/////////
	// Fields
	/////////
	#region Fields
	private static GameLanguage LANGUAGE = GameLanguage.ENGLISH;
	/// <summary>
	/// Set by Start when a saved language parses, and by SetSelectedLanguage. Read through
	/// HasSelectedALanguage.
	/// </summary>
	private static bool hasSelectedALanguage = false;
	/// <summary>
	/// Starts as TOUCH. Because the setter ignores an unchanged value, this default decides whether
	/// Awake's first assignment refreshes buttons and console mode.
	/// </summary>
	private static UserInteractionType currentInteractionType = UserInteractionType.TOUCH;

	/// <summary>
	/// The physical screen height, in inches, above which a wide screen gets the tablet layout.
	/// </summary>
	private static readonly float TABLET_THRESHOLD = 5f;
	/// <summary>
	/// The aspect ratio below which any screen gets the tablet layout.
	/// </summary>
	private static readonly float TABLET_PHONE_ASPECT_THRESHOLD = 1.5f;
	#endregion

	/// <summary>
	/// The ranges must follow on from each other: each episode's prevChapters must equal the
	/// previous episode's prevChapters plus chapters, here 0 + 5 = 5. GetEpisode, UnlockChapter and
	/// MaxNumberOfChapters all rely on this chaining.
	/// </summary>
	public static Dictionary<Episode, Game.EpisodeInfo> episodes = new Dictionary<Episode, Game.EpisodeInfo>()
	{ 
		{
			Episode.EPISODE_ONE, new Game.EpisodeInfo()
			{
				sku = string.Empty,
				originalSku = string.Empty,
				name = "Episode One",
				chineseName = "上集",
				description = string.Empty,
				episodeNumber = 1,
				chapters = 5,
				prevChapters = 0,
				unlocked = true,
				titleScene = "ep1_title",
				montageScene = string.Empty,
				chaptersScene = "ep1_chapters",
			}
		},
		{
			Episode.EPISODE_TWO, new Game.EpisodeInfo()
			{
				sku = "tsa_e2_purchase",
				originalSku = "tsa_e2_purchase",
				name = "Episode Two",
				chineseName = "下集",
				description = "The second and final chapter of Joe's adventure",
				episodeNumber = 2,
				chapters = 5,
				prevChapters = 5,
				unlocked = false,
				titleScene = "ep2_title",
				montageScene = "ep2_montage",
				chaptersScene = "ep2_chapters",
			}
		},
	};
}
