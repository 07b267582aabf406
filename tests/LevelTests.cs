/*
 * Plays scripted scenes of the example levels through the GameTest helpers. Scenes.Click sends the
 * clicks, Host.RunFor advances simulated time so dialogue, warp and timers can finish, and each
 * assertion looks up scene objects by hierarchy path. The boss test reads both dialogue faces,
 * pages through the dialogue and uses the time machine, comparing the hero's colour and ambience
 * clip before and after the warp. The clock test checks a comment text and a timed analytics
 * event.
 */
using UnityEngine;
using Xunit;

/// <summary>
/// What the example's levels hold: the boss's faces and time machine, the tint and ambience of each time,
/// and level_02's texts (src/Resources/level_0N_en.txt).
/// </summary>
public class LevelTests : GameTest
{
	private const string DIALOGUE = "newcam/camera/dialog/dialogBoxContainer/";

	private static string Face(string head)
	{
		// Returns the texture name on a dialogue head found under the dialogue container, for
		// example "npc" or "joe".
		return GameObject.Find(DIALOGUE + head).GetComponent<Renderer>().material.mainTexture.name;
	}

	[Fact]
	public void TheBossShowsBothFacesAndHandsOverTheTimeMachineWhoseWarpTintsTheHeroAndChangesTheAmbience()
	{
		StartLevel();
		Scenes.Click("boss");
		Host.RunFor(1.2f);
		Assert.Equal("face_boss", Face("npc"));
		Assert.Equal("face_joe", Face("joe"));
		for (int i = 0; i < 3; i++)
		{
			Scenes.Click(DIALOGUE + "next");
		}
		Host.RunFor(1.5f);
		Material hero = GameObject.Find("hero/body").GetComponent<Renderer>().sharedMaterial;
		// Color is a struct, so this keeps the future tint after the warp changes the material,
		// and the tint can be compared against the past one below.
		Color future = hero.color;
		Assert.NotEqual(Color.white, future);
		AudioSource ambience = GameObject.Find("level/ambience").GetComponent<AudioSource>();
		Assert.Equal("ambience_future", ambience.clip.name);

		Scenes.Click("newcam/camera/buttons/inv_time_machine_on");
		Assert.Equal(WarpController.GameTime.PAST, Camera.main.GetComponent<WarpController>().GetGameTime());
		Assert.NotEqual(Color.white, hero.color);
		Assert.NotEqual(future, hero.color);
		Assert.Equal("ambience_past", ambience.clip.name);
		Assert.True(ambience.isPlaying);
	}

	[Fact]
	public void Level02sClockAnswersAndTheBellTimerRunsItsAction()
	{
		StartLevel("level_02");
		Scenes.Click("clock_future");
		Host.RunFor(1.5f);
		Assert.Equal("No hands, just a glow that tells the time to the second.", Text("newcam/camera/dialog/commentBoxContainer/commentbox"));
		// The event is absent at 1.5 seconds but present after another 7, so the bell timer fires
		// somewhere between those two times.
		Assert.DoesNotContain("event demo {bell=rang}", AnalyticsService.Received);

		Host.RunFor(7f);
		Assert.Contains("event demo {bell=rang}", AnalyticsService.Received);
	}
}
