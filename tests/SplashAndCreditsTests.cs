/*
 * Plays the splash scene and records which images it shows until the menu manager appears, then
 * checks that the game reaches language select. Also opens the credits screen and checks that its
 * GUI labels are exactly the credits text asset.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's first scene (the splash) and the credits screen, as the example builds them.
/// </summary>
public class SplashAndCreditsTests : GameTest
{
	[Fact]
	public void TheSplashShowsEachImageInTurnThenBootsTheGame()
	{
		Scenes.Start(Scenes.SPLASH);
		List<string> shown = new List<string>();
		// Stops at the first frame with a MenuLevelManager on the main camera, or after 600
		// frames; each image is recorded once, in order of first showing.
		for (int i = 0; i < 600 && Camera.main.GetComponent<MenuLevelManager>() == null; i++)
		{
			ShowSplashImages splash = Object.FindObjectOfType<ShowSplashImages>();
			string image = splash ? splash.GetComponent<Renderer>().sharedMaterial.name : null;
			if (image != null && !shown.Contains(image))
			{
				shown.Add(image);
			}
			Host.Frame();
		}
		Assert.Equal(new List<string> { "splash_logo_01", "splash_logo_02" }, shown);
		Host.RunFor(1.5f);
		Assert.Equal("language_select", CurrentScreen());
	}

	[Fact]
	public void TheCreditsScreenDrawsItsTextAsset()
	{
		StartGame();
		Camera.main.GetComponent<MenuLevelManager>().LoadNewLevel("credits");
		Host.RunFor(1.5f);
		// The screen must draw exactly one label: the whole credits text.
		Assert.Equal(new List<string> { Resources.Load<TextAsset>("credits").text }, Host.GuiLabels);
		Assert.Contains("Thank you for playing.", Host.GuiLabels[0]);
	}
}
