/*
 * Tests for saved progress: the first start's defaults, reloading a saved language and purchase,
 * and chapter unlock commands with their caps, listeners and cloud copies (Steam files, iCloud
 * keys, push tags). Also covers clearing and resetting progress, the language flag, URL-friendly
 * encryption, push registration, achievements and analytics events. Most tests call StartGame or
 * StartLevel first and then drive the game through ClickableObject.ExecuteCommands strings, where
 * '|' separates commands that run in order. Chapter numbers run on across episodes: episode one is
 * chapters 1 to 5 and episode two is 6 to 10.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

public class ProgressTests : GameTest
{
	private const string PURCHASED_EP2 = "purchased:ep2";

	private static string ICloudFile()
	{
		// Returns an empty string when the file is missing, so a Contains check on it fails
		// instead of throwing.
		return File.Exists(iCloudKeyValueStore.FilePath) ? File.ReadAllText(iCloudKeyValueStore.FilePath) : string.Empty;
	}

	[Fact]
	public void FirstStartUnlocksTheFirstChapterOfEachEpisodeAndStartsTheSession()
	{
		// Set to visible first, so the assertion below shows that the start itself hides the
		// cursor.
		Cursor.visible = true;
		// No language is saved, so the start should stop at the language_select screen.
		StartGame(languageChosen: false);

		Assert.True(Game.IsUsingMouse);
		Assert.Equal(LayoutType.TABLET, Game.LAYOUT);
		Assert.False(Cursor.visible);
		Assert.Equal(1, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		// Episode two's count starts at 6, its own first chapter, because the numbering continues
		// from episode one's five chapters.
		Assert.Equal(6, PlayerPrefs.GetInt(PersistentData.EP_TWO_UNLOCKED_CHAPTERS));
		Assert.Equal("1", SteamClient.FileRead("chapters_ep1"));
		Assert.Equal("6", SteamClient.FileRead("chapters_ep2"));
		// Episode two has a chapter count but is not bought, so its purchase tag is "false".
		Assert.False(Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));
		Assert.Equal("false", OneSignal.Tags[PURCHASED_EP2]);
		Assert.False(Game.HasSelectedALanguage());
		Assert.Equal("language_select", CurrentScreen());
		Assert.Contains("session start", AnalyticsService.Received);
	}

	[Fact]
	public void ScaledButtonsGrowForTouchAndShrinkBackForTheMouse()
	{
		StartGame();
		GameObject button = new GameObject("scaled_button");
		button.transform.localScale = new Vector3(2, 2, 2);
		button.AddComponent<UserInteractionScaleScript>();
		// One frame lets the scale script start at the button's base scale of 2.
		Host.Frame();
		Assert.Equal(2f, button.transform.localScale.x, 3);

		// A touch moves the pointer: the input becomes touch; the mouse moving alone brings it back.
		Host.SetTouches(new Touch(0, new Vector2(300, 300), TouchPhase.Began));
		// A touch and the mouse at the same point: the game should count this as touch input.
		Host.SetMousePosition(new Vector3(300, 300, 0));
		Host.Frames(2);
		Assert.True(Game.IsUsingTouch);
		// 2.6 is the base 2 times 1.3, the enlarged size for touch.
		Assert.Equal(2.6f, button.transform.localScale.x, 3);

		// No touches, and the mouse moves on its own, so input should go back to the mouse and the
		// scale to 2.
		Host.SetTouches();
		Host.SetMousePosition(new Vector3(400, 300, 0));
		Host.Frames(2);
		Assert.True(Game.IsUsingMouse);
		Assert.Equal(2f, button.transform.localScale.x, 3);
	}

	[Fact]
	public void SecondStartWithTheSavedFileHasEpisodeTwoUnlockedAndTheSavedLanguage()
	{
		StartGame(languageChosen: false);
		Scenes.Click("german");
		ClickableObject.ExecuteCommands("fullgameunlockepisode=2");
		// Saving writes German and the episode two purchase to the PlayerPrefs file that the
		// second run reads.
		PlayerPrefs.Save();

		// A new run: the game's statics as at a first start and PlayerPrefs read back from the file.
		Game.episodes[Episode.EPISODE_TWO].unlocked = false;
		Game.SetSelectedLanguage(GameLanguage.ENGLISH);
		Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", Path.Combine(dataFolder, "elsewhere"));
		PlayerPrefs.HasKey(PersistentData.LANGUAGE);
		Environment.SetEnvironmentVariable("UNITY_STANDIN_DATA", dataFolder);
		// Cleared so the "true" tag checked below must come from the second start.
		OneSignal.Tags.Clear();
		Host.Reset();
		Scenes.Start();
		// 1.5 seconds lets the start finish loading the title screen.
		Host.RunFor(1.5f);

		Assert.True(Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));
		Assert.Equal(GameLanguage.GERMAN, Game.GetSelectedLanguage());
		Assert.Equal("pc_title", CurrentScreen());
		Assert.Equal("true", OneSignal.Tags[PURCHASED_EP2]);
	}

	[Fact]
	public void ALanguageSavedInLowerCaseIsBroughtBackAtStart()
	{
		// Saved in lower case before the start, while the game saves the upper-case enum name (see
		// the language flag test below).
		PlayerPrefs.SetString(PersistentData.LANGUAGE, "german");
		StartGame(languageChosen: false);

		Assert.True(Game.HasSelectedALanguage());
		Assert.Equal(GameLanguage.GERMAN, Game.GetSelectedLanguage());
		Assert.Equal("pc_title", CurrentScreen());
	}

	[Fact]
	public void UnlockCommandsStoreTheCountsFireTheListenersAndWriteTheClouds()
	{
		StartGame();
		List<Episode> changed = new List<Episode>();
		// Every episode the game reports as changed is added to this list, in order.
		Game.onUnlockedChaptersChange += changed.Add;

		// Chapter 3 lies in episode one's range 1 to 5.
		ClickableObject.ExecuteCommands("unlock=3");
		Assert.Equal(3, Game.UnlockedChapters);
		Assert.Equal(new[] { Episode.EPISODE_ONE }, changed);
		Assert.Equal("3", SteamClient.FileRead("chapters_ep1"));
		Assert.Equal(3, iCloudKeyValueStore.GetInt("chapters_ep1"));
		Assert.Contains("event unlock {chapter=3}", AnalyticsService.Received);

		ClickableObject.ExecuteCommands("unlockepisode=2");
		Assert.Equal(1, PlayerPrefs.GetInt(PersistentData.EPISODE_TWO_UNLOCKED));
		Assert.True(Game.IsEpisodeUnlocked(Episode.EPISODE_TWO));
		// Episode one is complete once episode two is bought; episode two keeps its first chapter.
		Assert.Equal(5, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		Assert.Equal(6, Game.UnlockedChapters);
		// The raise of episode one from 3 to 5 reports episode one a second time; unlocking
		// episode two adds nothing else to the list.
		Assert.Equal(new[] { Episode.EPISODE_ONE, Episode.EPISODE_ONE }, changed);
		Assert.Equal("1", SteamClient.FileRead("unlocked_ep2"));
		// The iCloud copy is checked in the store's file as key=value text.
		Assert.Contains("unlocked_ep2=1", ICloudFile());
		Assert.Equal("true", OneSignal.Tags[PURCHASED_EP2]);
		Assert.Contains("SendTag " + PURCHASED_EP2 + "=true", OneSignal.Calls);
	}

	[Fact]
	public void AnUnlockAtOrBelowTheStoredChapterChangesNothing()
	{
		StartGame();
		ClickableObject.ExecuteCommands("unlock=3");
		List<Episode> changed = new List<Episode>();
		Game.onUnlockedChaptersChange += changed.Add;
		// Cleared so that the Empty check below proves that no unlock event was sent.
		AnalyticsService.Received.Clear();

		// 2 is below the stored 3, so nothing may change: the count, the listeners, analytics and
		// both cloud copies stay as they were.
		ClickableObject.ExecuteCommands("unlock=2");

		Assert.Equal(3, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		Assert.Empty(changed);
		Assert.Empty(AnalyticsService.Received);
		Assert.Equal("3", SteamClient.FileRead("chapters_ep1"));
		Assert.Equal(3, iCloudKeyValueStore.GetInt("chapters_ep1"));
	}

	[Fact]
	public void AnUnlockPastTheLastChapterStoresTheLastAndSynchronizesICloud()
	{
		StartGame();

		// 99 is past every chapter, so it is capped to 10, the last chapter, which belongs to
		// episode two; episode one stays at 1.
		ClickableObject.ExecuteCommands("unlock=99");

		Assert.Equal(10, Game.GetUnlockedChapters(Episode.EPISODE_TWO));
		Assert.Equal(1, Game.GetUnlockedChapters(Episode.EPISODE_ONE));
		Assert.Equal("10", SteamClient.FileRead("chapters_ep2"));
		Assert.Contains("chapters_ep2=10", ICloudFile());
	}

	[Fact]
	public void SetChapterSavesTheChapterAndTheCurrentChapterStaysWithinTheUnlocked()
	{
		StartGame();
		// The saved chapter keeps 4, but the current chapter is held to the 3 unlocked chapters.
		ClickableObject.ExecuteCommands("unlock=3|setchapter=4");

		Assert.Equal(4, PlayerPrefs.GetInt(PersistentData.CURRENT_CHAPTER));
		Assert.Equal(3, Game.CurrentChapter);
		Assert.True(Game.HasPlayedBefore);
	}

	[Fact]
	public void ClearProgressKeepsOnlyTheLanguageUnlocksLevelVoiceSettingAndPromotion()
	{
		StartGame();
		Game.SetSelectedLanguage(GameLanguage.GERMAN);
		// Ends with episode one at 5 (made complete by the purchase) and episode two at 8.
		ClickableObject.ExecuteCommands("unlock=4|unlockepisode=2|unlock=8|setchapter=7");
		PlayerPrefs.SetString(PersistentData.CURRENT_LEVEL, "level_02");
		PlayerPrefs.SetInt(PersistentData.VOICE_SOUNDS_DISABLED, 1);
		PlayerPrefs.SetString(PersistentData.PROMOTION_LAST_ID, "promo7");
		PlayerPrefs.SetString(PersistentData.INVENTORY_ITEMS, "inv_key");
		// This key, the inventory and the current chapter must be gone after clearprogress, since
		// they are missing from the list below.
		PlayerPrefs.SetInt("safe", (int)PersistentData.State.ENABLED);

		ClickableObject.ExecuteCommands("clearprogress");

		PlayerPrefs.Save();
		List<string> kept = new List<string>();
		// Each saved line is key, tab, value; only the key is collected.
		foreach (string line in File.ReadAllLines(Path.Combine(dataFolder, "PlayerPrefs.txt")))
		{
			kept.Add(line.Split('\t')[0]);
		}
		// Ordinal order puts upper-case keys before lower-case ones, so "language" and
		// "tsa_e2_unlocked" come last in the expected list.
		kept.Sort(StringComparer.Ordinal);
		Assert.Equal(new[] { "CurrentLevel", "PromotionLastID", "UnlockedChapters", "UnlockedChaptersEPTwo", "VoiceSoundsDisabled", "language", "tsa_e2_unlocked" }, kept);
		Assert.Equal("GERMAN", PlayerPrefs.GetString(PersistentData.LANGUAGE));
		Assert.Equal(5, PlayerPrefs.GetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS));
		Assert.Equal(8, PlayerPrefs.GetInt(PersistentData.EP_TWO_UNLOCKED_CHAPTERS));
		Assert.Equal(1, PlayerPrefs.GetInt(PersistentData.EPISODE_TWO_UNLOCKED));
		Assert.Equal("level_02", PlayerPrefs.GetString(PersistentData.CURRENT_LEVEL));
		Assert.Equal(1, PlayerPrefs.GetInt(PersistentData.VOICE_SOUNDS_DISABLED));
		Assert.Equal("promo7", PlayerPrefs.GetString(PersistentData.PROMOTION_LAST_ID));
	}

	[Fact]
	public void ResetLevelProgressWipesTheSaveWhenItStartsAndLeavesEpisodeTwoLocked()
	{
		StartGame();
		ClickableObject.ExecuteCommands("unlock=2|setchapter=2");
		PlayerPrefs.SetString(PersistentData.INVENTORY_ITEMS, "inv_key");

		new GameObject("reset", typeof(ResetLevelProgress));
		// One frame runs the reset: episode one keeps 2, episode two goes back to 6 and loses its
		// purchase, and saved items and chapter are removed.
		Host.Frame();

		Assert.Equal(2, PlayerPrefs.GetInt(PersistentData.EP_ONE_UNLOCKED_CHAPTERS));
		Assert.Equal(6, PlayerPrefs.GetInt(PersistentData.EP_TWO_UNLOCKED_CHAPTERS));
		Assert.False(PlayerPrefs.HasKey(PersistentData.EPISODE_TWO_UNLOCKED));
		Assert.False(PlayerPrefs.HasKey(PersistentData.INVENTORY_ITEMS));
		Assert.False(PlayerPrefs.HasKey(PersistentData.CURRENT_CHAPTER));
		Assert.Equal("ENGLISH", PlayerPrefs.GetString(PersistentData.LANGUAGE));
	}

	[Theory]
	[InlineData(GameLanguage.GERMAN, "de")]
	[InlineData(GameLanguage.TAIWANESE, "en")]
	public void TheLanguageIsSavedUpperCaseAndItsFlagShown(GameLanguage language, string code)
	{
		StartGame();
		Game.SetSelectedLanguage(language);
		GameObject flag = new GameObject("flag", typeof(MeshRenderer));
		// Gives the renderer a material for the flag script to set its texture on.
		flag.GetComponent<Renderer>().sharedMaterial = new Material();
		flag.AddComponent<LoadAndSetLanguageFlag>();
		Host.Frame();

		Assert.Equal(language.ToString(), PlayerPrefs.GetString(PersistentData.LANGUAGE));
		Assert.Equal(code, Game.GetSelectedLanguageInfo().code);
		Assert.Equal("flag_" + code, flag.GetComponent<Renderer>().material.mainTexture.name);
	}

	[Fact]
	public void AMessageEncryptedForTheUrlDecryptsBackInBothModes()
	{
		// The non-ASCII letters check that the text survives the round trip unchanged.
		string message = "joe@example.com;42;pässwörd;Desktop PC;id";

		string aes = Encryption.Encrypt(message);
		string rijndael = EncryptionRijndael.Encrypt(message);

		Assert.Equal(message, Encryption.Decrypt(aes));
		Assert.Equal(message, EncryptionRijndael.Decrypt(rijndael));
		Assert.NotEqual(aes, rijndael);
		Assert.NotEqual(aes, EncryptionAES.Encrypt(message));
		// Rijndael mode gives the same output each time for the same input.
		Assert.Equal(rijndael, EncryptionRijndael.Encrypt(message));
		foreach (string text in new[] { aes, rijndael })
		{
			Assert.DoesNotContain(message, text);
			// None of these characters may appear, so the text can go into a URL query unescaped.
			Assert.Equal(-1, text.IndexOfAny(new[] { '+', '/', '=', ' ', '&' }));
		}
	}

	[Fact]
	public void Base64UrlRoundTripsBytesThatGiveUrlUnsafeCharacters()
	{
		// In standard Base64 these bytes encode as "+/+/AA==", so all three characters that the
		// URL form replaces appear.
		byte[] bytes = { 0xfb, 0xff, 0xbf, 0x00 };

		string text = Encryption.Base64UrlEncode(bytes);

		Assert.Equal(-1, text.IndexOfAny(new[] { '+', '/', '=' }));
		Assert.Equal(bytes, Encryption.Base64UrlDecode(text));
	}

	[Fact]
	public void PushNotificationsAreAskedForOnTheirTwoLevelsAndByCommand()
	{
		// The first level does not ask for push notifications.
		StartLevel();
		Assert.DoesNotContain("RegisterForPushNotifications", OneSignal.Calls);

		ClickableObject.ExecuteCommands("level=031_police_station_backyard");
		// Two seconds lets each level load before the next command.
		Host.RunFor(2f);
		ClickableObject.ExecuteCommands("level=061_riverbed");
		Host.RunFor(2f);
		// Only these two levels ask, once each.
		Assert.Equal(2, OneSignal.Calls.FindAll(c => c == "RegisterForPushNotifications").Count);
		Assert.Contains("event puzzle {name=load 061_riverbed}", AnalyticsService.Received);

		// The command asks again whatever the level.
		ClickableObject.ExecuteCommands("onesignalregister");
		Assert.Equal(3, OneSignal.Calls.FindAll(c => c == "RegisterForPushNotifications").Count);
	}

	[Fact]
	public void TagAndNotificationCallsReachThePushService()
	{
		// Called without starting the game; a tag sent with a name alone gets the value "true".
		PushNotificationsController.SendTag("chapter_done");
		Assert.Equal("true", OneSignal.Tags["chapter_done"]);

		PushNotificationsController.DeleteTag("chapter_done");
		// The delay is given in seconds.
		PushNotificationsController.PostNotification("Joe misses you.", 3600);

		Assert.False(OneSignal.Tags.ContainsKey("chapter_done"));
		Assert.Contains("PostNotification \"Joe misses you.\" after 3600 s", OneSignal.Calls);
	}

	[Fact]
	public void AchievementCommandUnlocksInSteamOnceAndIgnoresUnknownNames()
	{
		StartGame();

		// Names match without regard to case, the same achievement counts once, and an unknown
		// name adds nothing.
		ClickableObject.ExecuteCommands("achievement=chap04_hobo|achievement=CHAP04_HOBO|achievement=NO_SUCH_THING");

		Assert.Equal(new[] { "CHAP04_HOBO" }, SteamClient.Achievements);
	}

	[Fact]
	public void DialogueAndCommentAchievementsUnlockWhenTheyAreShown()
	{
		StartLevel();
		DialogController dialog = GameObject.Find("newcam/camera/dialog").GetComponent<DialogController>();
		Scenes.Click("boss");
		Host.RunFor(1f);
		// The dialogue goes on page by page as its next button does; the achievement comes when it ends.
		for (int page = 0; page < 3; page++)
		{
			Assert.Empty(SteamClient.Achievements);
			dialog.Next();
		}
		Assert.Equal(new[] { "CHAP01_WORKING_FOR_THE_MAN" }, SteamClient.Achievements);

		ClickableObject poster = GameObject.Find("poster").GetComponent<ClickableObject>();
		// Renamed so that the comment below belongs to an object named trash_can_empty.
		poster.name = "trash_can_empty";
		CommentsParser parser = GameObject.FindWithTag("COMMENT_PARSER").GetComponent<CommentsParser>();
		// Text id 1 on this object gives no achievement; only id 2 does.
		parser.SetTextId(1);
		dialog.SetDialogMessage(poster, "Only old cans.", "none");
		Assert.DoesNotContain("CHAP04_HOBO", SteamClient.Achievements);
		parser.SetTextId(2);
		dialog.SetDialogMessage(poster, "Someone sleeps in here.", "none");
		Assert.Contains("CHAP04_HOBO", SteamClient.Achievements);
	}

	[Fact]
	public void MenuAndLevelClicksAndTrackEventCommandsReachTheAnalyticsService()
	{
		StartGame(languageChosen: false);
		Scenes.Click("english");
		Assert.Contains("event click {name=language_select.english}", AnalyticsService.Received);
		ClickableObject.ExecuteCommands("level=episodes");
		Host.RunFor(1.5f);
		Scenes.Click("episode_2");
		Assert.Contains("event click {name=episodes.episode_2}", AnalyticsService.Received);
		ClickableObject.ExecuteCommands("level=pc_chapters");
		Host.RunFor(1.5f);
		// The click event uses only the last object of a path, so this click is recorded as
		// pc_chapters.button_start.
		Scenes.Click("chapter_1/button");
		Scenes.Click("chapter_1/button_start");
		Assert.Contains("event click {name=pc_chapters.button_start}", AnalyticsService.Received);

		StartLevel();
		Scenes.Click("radio");
		// The first argument names the event; the next two become its key and value, giving "demo
		// {read=note}".
		ClickableObject.ExecuteCommands("trackevent=demo,read,note");

		Assert.Contains("event click {name=level_01.radio}", AnalyticsService.Received);
		Assert.Contains("event demo {read=note}", AnalyticsService.Received);
	}
}
