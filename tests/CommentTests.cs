/*
 * The tests click, drag and press keys through Scenes and move time with Host, then read what the
 * player would see: the text of the comment, dialogue, monologue and action boxes, which speaker's
 * head is shown, whether objects are hidden, and the voice player's sources. They check side
 * effects through AnalyticsService.Received, SteamClient.Achievements and PersistentData, and use
 * CallbackProbe to count the action that runs when an object's comment or dialog closes. Dispose
 * turns the voice switch back on after the test that turns it off.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// Comments, dialogues, voices and action messages, on level_01 and its English texts (src/Resources/level_01_en.txt).
/// </summary>
public class CommentTests : GameTest
{
	private const string DIALOG = "newcam/camera/dialog/";
	private const string COMMENT = DIALOG + "commentBoxContainer/commentbox";
	private const string DIALOGUE = DIALOG + "dialogBoxContainer/";
	private const string MONOLOGUE = DIALOG + "monologBoxContainer/";
	/// <summary>
	/// Page 1 of the note's comment is 35 characters long, which the timings below use.
	/// </summary>
	private const string NOTE_PAGE_1 = "\"Meet me at the docks at midnight.\"";
	private const string NOTE_PAGE_2 = "It is signed with a single letter: M.";

	/// <summary>
	/// Stands in for the level's boss, to see the dialog's close callback (the object's DoAction).
	/// </summary>
	private class CallbackProbe : ClickableWalkTo
	{
		public int actions;

		/// <summary>
		/// Counts each call and then still runs the base action, so the object behaves as before
		/// while the test watches.
		/// </summary>
		public override void DoAction()
		{
			actions++;
			base.DoAction();
		}
	}

	public override void Dispose()
	{
		// DISABLE_VOICE_SOUNDS is reached through the type and is set by the paged-comment test,
		// so it is reset here for the next tests.
		Game.DISABLE_VOICE_SOUNDS = false;
		base.Dispose();
	}

	[Fact]
	public void ClickingAnObjectCyclesItsCommentsOneAClickThenRunsItsAction()
	{
		StartLevel();
		// Hiding the safe first makes the poster's action visible: the safe is expected to come
		// back only after the comment closes, about 3 s later.
		ClickableObject.ExecuteCommands("hide=safe");

		ClickAndWait("poster");
		Assert.Equal("A faded circus poster.", Shown(COMMENT));
		Assert.True(Hidden("safe"));
		Host.RunFor(3f);
		Assert.Null(Shown(COMMENT));
		Assert.False(Hidden("safe"));

		ClickAndWait("poster");
		Assert.Equal("The clown on it looks familiar.", Shown(COMMENT));
		ClickAndWait("poster");
		Assert.Equal("I have seen enough of that poster.", Shown(COMMENT));
		// The fourth click is expected to wrap around to the first of the three comments.
		ClickAndWait("poster");
		Assert.Equal("A faded circus poster.", Shown(COMMENT));
	}

	[Fact]
	public void AnObjectWithoutCommentsRunsItsActionStraightAway()
	{
		StartLevel();
		// The probe is placed under the boss's parent with no comments of its own. The two frames
		// let the new component start before the click.
		CallbackProbe lamp = Scenes.Box("lamp", GameObject.Find("boss").transform.parent, 2, 15, 3, 6, true).AddComponent<CallbackProbe>();
		Host.Frames(2);

		ClickAndWait("lamp");
		Assert.Equal(1, lamp.actions);
		Assert.True(string.IsNullOrEmpty(Shown(COMMENT)));
	}

	[Fact]
	public void AnInventoryItemSelectedGivesTheCommentAndActionOfThatPairing()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("show=inv_key");
		Host.RunFor(1.5f);

		// With the key selected, clicking the safe is expected to give the pairing's comment. The
		// pairing's action, showing safe_open and removing the key, is expected only after that
		// comment has gone.
		ClickAndWait("newcam/camera/buttons/inv_key");
		Assert.Equal("A small brass key.", Shown(COMMENT));
		ClickAndWait("safe");
		Assert.Equal("It fits!", Shown(COMMENT));
		Assert.True(Hidden("safe_open"));

		Host.RunFor(3f);
		Assert.False(Hidden("safe_open"));
		Assert.Null(GameObject.Find("newcam/camera/buttons/inv_key"));
	}

	[Fact]
	public void ACommentWithPagesShowsThemInTurnEachForItsReadingTimeAndRunsTheirCommands()
	{
		StartLevel();
		// With voices off, only the reading time decides how long each page stays.
		Game.DISABLE_VOICE_SOUNDS = true;
		ClickAndWait("note");
		Assert.Equal(NOTE_PAGE_1, Shown(COMMENT));
		// The box slides up by its line count (2.05 a line on this layout).
		float lines = Shown(COMMENT).Split('\n').Length;
		Assert.Equal(2.05f * lines, GameObject.Find(DIALOG + "commentBoxContainer").transform.localPosition.z, 1);
		Assert.DoesNotContain(AnalyticsService.Received, e => e.Contains("read=note"));

		// 1 s + 0.05 s a character: 2.75 s for the first page, then the box slides down before the next.
		Host.RunFor(2.3f);
		Assert.Equal(NOTE_PAGE_1, Shown(COMMENT));
		Host.RunFor(1.2f);
		Assert.Equal(NOTE_PAGE_2, Shown(COMMENT));
		Assert.Contains(AnalyticsService.Received, e => e.Contains("read=note"));

		Host.RunFor(4f);
		Assert.Null(Shown(COMMENT));
	}

	[Fact]
	public void ADialogueShowsItsLinesWithTheSpeakersHeadRunsCommandsAndCallsBackWhenClosed()
	{
		StartLevel();
		// The probe replaces the boss so the test can see the close callback, which the test
		// expects only after the last line, not between lines.
		CallbackProbe boss = ReplaceBoss();
		ClickableObject.ExecuteCommands("hide=note");

		ClickAndWait("boss");
		Assert.Equal("You are late again, Joe.", Shown(DIALOGUE + "dialogbox"));
		Assert.True(HeadShown("npc"));
		Assert.False(HeadShown("joe"));
		Assert.True(DialogController.IsDialogueWindowOnScreen());

		// The second line is expected to switch the shown head, send the dialogue event and hide
		// the note through that line's commands.
		Scenes.Click(DIALOGUE + "next");
		Assert.Equal("The tram broke down.", Shown(DIALOGUE + "dialogbox"));
		Assert.True(HeadShown("joe"));
		Assert.False(HeadShown("npc"));
		Assert.Contains(AnalyticsService.Received, e => e.Contains("dialogue=boss"));
		Assert.True(Hidden("note"));

		// Leaving the line runs its after-commands; the next line plays an emotion sound.
		Scenes.Click(DIALOGUE + "next");
		Assert.Equal("Just find that safe.", Shown(DIALOGUE + "dialogbox"));
		Assert.True(HeadShown("npc"));
		Assert.False(Hidden("note"));
		Assert.True(GameObject.Find("voice_controller").GetComponent<VoiceController.VoicePlayer>().emotion.isPlaying);
		Assert.Equal(0, boss.actions);

		Scenes.Click(DIALOGUE + "next");
		Assert.Null(GameObject.Find(DIALOGUE + "dialogbox"));
		Assert.False(DialogController.IsDialogueWindowOnScreen());
		Assert.Equal(1, boss.actions);
		Assert.Contains(Achievement.CHAP01_WORKING_FOR_THE_MAN.ToString(), SteamClient.Achievements);
	}

	[Fact]
	public void AMonologueGoesOnAClickAndRunsItsAfterCommandsWhenItsLastLineIsLeft()
	{
		StartLevel();
		ClickAndWait("radio");
		Assert.Equal("Static and a distant song.", Shown(MONOLOGUE + "monologbox"));

		Scenes.Click(MONOLOGUE + "next");
		Assert.Equal("Better switch it off.", Shown(MONOLOGUE + "monologbox"));
		Assert.False(Hidden("radio"));

		Scenes.Click(MONOLOGUE + "next");
		Assert.Null(GameObject.Find(MONOLOGUE + "monologbox"));
		Assert.True(Hidden("radio"));
		// Only some dialogues give an achievement.
		Assert.Empty(SteamClient.Achievements);
	}

	[Fact]
	public void AVoiceClipOfAPageHoldsThePageUntilItEnds()
	{
		StartLevel();
		ClickAndWait("note");
		Assert.Equal(NOTE_PAGE_1, Shown(COMMENT));
		AudioSource voice = Voice();
		Assert.True(voice.isPlaying);
		Assert.Equal("voice.en.chapter1.note.00", voice.clip.name);
		// A spatialBlend of 1 means the voice is played as a fully 3D sound.
		Assert.Equal(1f, voice.spatialBlend);

		// Past the page's 2.75 s reading time, the 4 s clip still holds it.
		Host.RunFor(3.3f);
		Assert.Equal(NOTE_PAGE_1, Shown(COMMENT));
		Host.RunFor(1f);
		Assert.Equal(NOTE_PAGE_2, Shown(COMMENT));
	}

	[Fact]
	public void MutingStopsTheVoiceAndUnmutingReplaysItHoldingThePageAgain()
	{
		StartLevel();
		ClickAndWait("note");
		// Going by the assertions, false mutes the voice and true unmutes it, replaying the clip.
		DialogController.OnMuteButtonPressed(false);
		Assert.False(Voice().isPlaying);

		Host.RunFor(1f);
		DialogController.OnMuteButtonPressed(true);
		Assert.True(Voice().isPlaying);
		// The reading time restarted at the mute has run out; the replayed clip holds the page.
		Host.RunFor(3f);
		Assert.Equal(NOTE_PAGE_1, Shown(COMMENT));
		Host.RunFor(1.5f);
		Assert.Equal(NOTE_PAGE_2, Shown(COMMENT));
	}

	[Fact]
	public void ADialogOpenAtASaveComesBackOnTheSamePageAfterTheLevelIsReloaded()
	{
		StartLevel();
		ClickAndWait("boss");
		Scenes.Click(DIALOGUE + "next");
		Assert.Equal("The tram broke down.", Shown(DIALOGUE + "dialogbox"));

		// The second StartLevel stands for a new start after a save, with the dialog open on its
		// second line.
		StartLevel();
		Assert.Equal("The tram broke down.", Shown(DIALOGUE + "dialogbox"));
		Assert.True(HeadShown("joe"));
		// The line's commands ran before the save and do not run again.
		Assert.Single(AnalyticsService.Received, e => e.Contains("dialogue=boss"));

		Scenes.Click(DIALOGUE + "next");
		Assert.Equal("Just find that safe.", Shown(DIALOGUE + "dialogbox"));
	}

	[Fact]
	public void ACommentLeftWithEscapeComesBackOnContinueThenClosesAndIsNotSavedAgain()
	{
		StartLevel();
		ClickAndWait("poster");
		Scenes.Key(KeyCode.Escape);
		Host.RunFor(2f);

		Scenes.Click("chapter_1/button");
		Scenes.Click("chapter_1/button_continue");
		Host.RunFor(1.5f);
		Assert.Equal("A faded circus poster.", Shown(COMMENT));
		Host.RunFor(4f);
		Assert.Null(Shown(COMMENT));
		// The saved message is expected to be cleared once the restored comment closes, so a later
		// start does not show it again.
		Assert.Equal(string.Empty, PersistentData.GetString(PersistentData.DIALOG_CONTROLLER_MESSAGE_OBJ));
	}

	[Fact]
	public void DraggingOverAnObjectOrItemNamesItForAFewSeconds()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("show=inv_key");
		Host.RunFor(1.5f);

		Drag(GameObject.Find("poster"));
		Assert.Equal("What is old poster", Shown(DIALOG + "actionbox"));
		Host.RunFor(2.2f);
		// The action box is expected to stay in the hierarchy with its text emptied, which is why
		// the test compares with an empty string and not null.
		Assert.Equal(string.Empty, Shown(DIALOG + "actionbox"));

		Drag(GameObject.Find("newcam/camera/buttons/inv_key"));
		Assert.Equal("Use small key", Shown(DIALOG + "actionbox"));
	}

	[Fact]
	public void ClickingAnItemWithoutCommentsAsksToUseItWith()
	{
		StartLevel();
		ClickableObject.ExecuteCommands("show=inv_lamp");
		Host.RunFor(1.5f);

		ClickAndWait("newcam/camera/buttons/inv_lamp");
		// The test expects the item's object name and a trailing space, with no comment shown.
		Assert.Equal("Use inv_lamp with ", Shown(DIALOG + "actionbox"));
		Assert.True(string.IsNullOrEmpty(Shown(COMMENT)));
	}

	[Fact]
	public void AFarsiActionMessageIsReshapedBeforeItShows()
	{
		StartLevel();
		GameObject book = Scenes.Box("کتاب", GameObject.Find("level").transform, 0, 5, 3, 3, true);
		book.AddComponent<ClickableObject>();
		// The two frames let the new object start before the language changes.
		Host.Frames(2);
		Game.SetSelectedLanguage(GameLanguage.FARSI);

		Drag(book);
		string shown = Shown(DIALOG + "actionbox");
		// Joined forms (beh, alef, teh, keheh), right to left.
		Assert.Contains("\uFE8F\uFE8E\uFE98\uFB90", shown);
		Assert.DoesNotContain("کتاب", shown);
	}

	[Fact]
	public void StaticTextsShowByTheirObjectsNameWrappedToTheirWidth()
	{
		StartGame(languageChosen: false);
		Assert.Equal("Select your language", Text("level/select_language"));

		StaticTextRetriever wrapped = new GameObject("headphones", typeof(TextMesh)).AddComponent<StaticTextRetriever>();
		// A maxWidth of 10 is set through reflection because the field is not public; the test
		// expects it to force at least one line break.
		typeof(StaticTextRetriever).GetField("maxWidth", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(wrapped, 10f);
		new GameObject("no_such_text", typeof(TextMesh)).AddComponent<StaticTextRetriever>();
		Host.Frame();
		Assert.Contains("\n", Text("headphones"));
		Assert.Equal("For the best experience, use headphones.", Text("headphones").Replace("\n", " "));
		// A missing key shows the key.
		Assert.Equal("no_such_text", Text("no_such_text"));
	}

	private static void ClickAndWait(string name)
	{
		Scenes.Click(name);
		Host.RunFor(1.2f);
	}

	/// <summary>
	/// Presses on the object and holds (as the finger does to look), then lets go.
	/// </summary>
	private static void Drag(GameObject target)
	{
		// The press starts on the object's screen point and is held for 1.3 s, which the tests
		// expect to be long enough for the action box to appear.
		Host.SetMousePosition(Camera.main.WorldToScreenPoint(target.transform.position));
		Host.SetMouseButton(0, true);
		Host.RunFor(1.3f);
		Host.SetMouseButton(0, false);
		Host.Frame();
	}

	/// <summary>
	/// The text on show at that path; null when it is not on show.
	/// </summary>
	private static string Shown(string path)
	{
		GameObject found = GameObject.Find(path);
		// Uses Unity's null check on GameObject, so an object that cannot be found gives null
		// instead of throwing.
		return found ? found.GetComponent<TextMesh>().text : null;
	}

	private static bool Hidden(string name)
	{
		return GameObject.Find(name).GetComponent<ClickableObject>().disabled;
	}

	private static bool HeadShown(string head)
	{
		return GameObject.Find(DIALOGUE + head).GetComponent<Renderer>().enabled;
	}

	private static AudioSource Voice()
	{
		return GameObject.Find("voice_controller").GetComponent<VoiceController.VoicePlayer>().voice;
	}

	private static CallbackProbe ReplaceBoss()
	{
		// The old boss is renamed and turned off so that GameObject.Find("boss") can reach only
		// the new box.
		GameObject old = GameObject.Find("boss");
		old.name = "boss_replaced";
		old.SetActive(false);
		GameObject boss = Scenes.Box("boss", old.transform.parent, 14, 15, 3, 6, true);
		CallbackProbe probe = boss.AddComponent<CallbackProbe>();
		// TALK makes the replacement open the boss's dialogue when clicked, as the dialogue test
		// expects.
		probe.interactionType = ClickableWalkTo.InteractionType.TALK;
		Host.Frames(2);
		return probe;
	}
}
