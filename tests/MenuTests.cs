using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void FirstStartOpensTheLanguageScreenThenTheTitleOnceChosen()
	{
		StartGame(languageChosen: false);
		Assert.Equal("language_select", CurrentScreen());

		Scenes.Click("english");
		Host.RunFor(1.5f);
		Assert.Equal("pc_title", CurrentScreen());
		Assert.Equal("ENGLISH", PlayerPrefs.GetString(PersistentData.LANGUAGE));
	}
}
