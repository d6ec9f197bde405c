/*
 * Tests each job of the game from start to end. A test loads a scene and plays it with frames,
 * clicks, drags and keys, then checks the labels, textures, positions and saved values the game
 * leaves, and the lines it prints for sounds, phone calls, opened links and loaded scenes. Each
 * test starts from the fresh run that the base class sets up.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// One test a job of the game, run as the start runs it.
/// </summary>
public class JobTests : GameTest {

	[Fact]
	public void RoundDropsPlayersAndScoresLandings(){
		Load("GamePlay");
		Host.Wait(1.9f);
		Assert.Empty(ActivePlayers());
		// No player appears in the first 1.9 s. WaitForDrop then returns the first player seen
		// above y 4, and its x must lie within the span the logs can be dragged across.
		GameObject player = WaitForDrop();
		Assert.InRange(player.transform.position.x, -4.3f, 4.3f);
		Dodge(player);
		// 4.5 s lets the dodged player land, which scores 1, plays the landing sound and
		// deactivates the player.
		Host.Wait(4.5f);
		Assert.Equal("1", Text("ScoreLabelFront"));
		Assert.Contains("sound: landed", Output);
		Assert.False(player.activeInHierarchy);
	}

	[Fact]
	public void DragMovesThePlatformInXOnlyAndPlaysTheSwapSound(){
		Load("GamePlay");
		Program.Drag("Log1", 1.0f);
		// The positions are compared as strings, so the float x is checked to two decimals, and y
		// and z must keep their scene values.
		Assert.Equal(new Vector3(1.0f, 1.5f, 0.0f).ToString(), Find("Platform1").transform.position.ToString());
		Assert.Contains("sound: swaplog", Output);
	}

	[Fact]
	public void HitEndsTheRoundWithTheGameOverScreenInFront(){
		Load("GamePlay");
		PlayRound(0);
		// The hit sound must come before the game-over sound, with any lines between them; a z of
		// -4 puts the screen in front.
		Assert.Matches("sound: hit\n(.*\n)*sound: gameover", Output);
		Assert.Equal(-4.0f, Find("GameOverScreen").transform.position.z);
		Assert.Equal("0", Text("GameOverScoreLabelFront"));
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("Score", -1));
	}

	[Fact]
	public void GameOverScreenShowsScoresAndHandlesItsButtons(){
		// A saved best of 7 is not beaten by a one-landing round, so the best label keeps 7 while
		// the score shows 1.
		PreviewLabs.PlayerPrefs.SetInt("HighScore", 7);
		Load("GamePlay");
		PlayRound(1);
		Assert.Equal("1", Text("GameOverScoreLabelFront"));
		Assert.Equal("7", Text("BestScoreLabelFront"));
		Program.Click("ShareButton");
		Assert.Contains("phone: com.examplestudio.utilities.Utilities.share(", Output);
		Program.Click("RateButton");
		Assert.Contains("open URL: market://details?id=examplestudio.sampleapp", Output);
		Program.Click("MenuButton");
		Assert.EndsWith("scene loaded: Menu\n", Output);
	}

	[Fact]
	public void PauseButtonStopsPlayUntilTheHelpScreenCloses(){
		Load("GamePlay");
		Program.Click("PauseButton");
		Assert.NotNull(Find("HelpScreen"));
		// While the help screen is open, even 3 s drop no player; after Close, 0.2 s lets the
		// screen go.
		Host.Wait(3.0f);
		Assert.Empty(ActivePlayers());
		Program.Click("CloseButton");
		Host.Wait(0.2f);
		Assert.Null(Find("HelpScreen"));
		WaitForDrop();
	}

	[Fact]
	public void BackKeyInPlayOpensTheRatingScreenWithoutAdsWhenNoneAreLoaded(){
		Load("GamePlay");
		Program.Key(KeyCode.Escape);
		Assert.NotNull(Find("RatingScreenWithoutAds"));
		Host.Wait(3.0f);
		Assert.Empty(ActivePlayers());
	}

	[Fact]
	public void RatingScreenShowsFeaturedAppsAndOpensTheirLinks(){
		Load("Menu");
		// The menu downloads the ad list, and the game scene then finds it in the shared TGAds
		// object.
		Load("GamePlay");
		// Opened while only the first icon has come in; the others come after.
		ArrayList apps = TGAds.SharedTGAds().m_apps;
		// Only the first app is listed when the screen opens; the full list is put back so that
		// the later frames fill the other slots.
		TGAds.SharedTGAds().m_apps = apps.GetRange(0, 1);
		Program.Key(KeyCode.Menu);
		TGAds.SharedTGAds().m_apps = apps;
		Host.Wait(0.2f);
		string[] titles = Enumerable.Range(1, 3).Select(i => Text("App" + i + "Title")).ToArray();
		// Long titles and descriptions are cut and end in "..", and AppTitled matches a shown
		// title back to its app by prefix.
		Assert.Contains("The Very Long Advent..", titles);
		Assert.Contains("A description that is much t..", Enumerable.Range(1, 3).Select(i => Text("App" + i + "Description")));
		Program.Click("AppButton1");
		Assert.EndsWith("open URL: " + AppTitled(titles[0]).m_applink + "\n", Output);
		Program.Click("ReviewButton");
		Assert.EndsWith("open URL: market://details?id=examplestudio.sampleapp\n", Output);
		Host.Wait(0.2f);
		Assert.Null(Find("RatingScreen"));
		WaitForDrop();
	}

	[Fact]
	public void MenuDownloadsTheAdListLeavingOutTheGameItself(){
		Load("Menu");
		// The game's own package, the one in the rating link, is left out of the list, and each
		// app that remains has its image downloaded.
		Assert.Equal(new[] { "examplestudio.adventure", "examplestudio.junglerun", "examplestudio.puzzlebox" }, TGAds.SharedTGAds().m_apps.Cast<TGApp>().Select(a => a.m_packagename).OrderBy(p => p));
		Assert.All(TGAds.SharedTGAds().m_apps.Cast<TGApp>(), a => Assert.NotNull(a.m_imageTexture2D));
		// The bar has four title slots, one of them empty, and cuts titles shorter than the rating
		// screen does.
		Assert.Equal(new[] { "", "Jungle Run", "Puzzle Box", "The Very Lo.." }, Find("TGAdsBar").GetComponent<TGAdsBarController>().m_titles.Select(t => t.text).OrderBy(t => t));
	}

	[Fact]
	public void AdsBarButtonOpensTheLinkOfTheAppItShows(){
		Load("Menu");
		Program.Key(KeyCode.Escape);
		Program.Key(KeyCode.Escape);
		TGApp app = AppTitled(Text("AppTitle2"));
		Program.Click("AppImage2");
		Assert.EndsWith("open URL: " + app.m_applink + "\n", Output);
		Assert.Equal(app.m_imageTexture2D.name, Texture("AppImage2"));
	}

	[Fact]
	public void FullScreenAdShowsOverTheMenuAndOpensItsAppOnce(){
		Load("Menu");
		// An x of 0 shows the ad and -100 hides it. The ads bar appears only once the ad is
		// hidden, and a second menu load keeps the ad hidden.
		Assert.Equal(0.0f, X("FullScreenAd"));
		Assert.Null(Find("AdsBar"));
		string link = Find("FullScreenAd").GetComponent<FullScreenAdController>().m_appRemoteLink;
		Program.Click("FullScreenAdImageButton");
		Assert.EndsWith("open URL: " + link + "\n", Output);
		Assert.Equal(-100.0f, X("FullScreenAd"));
		Assert.NotNull(Find("AdsBar"));
		Load("Menu");
		Assert.Equal(-100.0f, X("FullScreenAd"));
	}

	[Fact]
	public void ButtonShowsItsSecondTextureWhilePressed(){
		Load("GamePlay");
		// The mouse is put at the button's screen point. Pressing there shows the second texture,
		// and releasing away from the button brings back the first.
		Input.mousePosition = Camera.main.WorldToScreenPoint(Find("PauseButton").transform.position);
		Input.mouseButtonDown = true;
		Host.Frame();
		Assert.Equal("PauseButton2", Texture("PauseButton"));
		Input.mousePosition = new Vector3(0.0f, 0.0f, 0.0f);
		Input.mouseButtonUp = true;
		Host.Frame();
		Assert.Equal("PauseButton1", Texture("PauseButton"));
	}

	[Fact]
	public void SpriteSheetCutsItsImageFromTheAtlas(){
		NoAds();
		Load("Menu");
		Material title = Find("Title").renderer.sharedMaterial;
		// The title is cut from half the atlas width and its top quarter, since texture y grows
		// upward.
		Assert.Equal("(0, 0.75)/(0.5, 0.25)", title.mainTextureOffset + "/" + title.mainTextureScale);
		Assert.Equal(new Vector3(2.56f, 0.64f, 1.0f).ToString(), Find("Title").transform.localScale.ToString());
	}

	[Fact]
	public void SoundButtonTurnsSoundOffAndKeepsTheSetting(){
		NoAds();
		Load("Menu");
		Program.Click("SoundButton");
		Assert.Equal("SoundOff", Texture("SoundButton"));
		// Restart forgets the values read so far, so the sound setting must come back from saved
		// data.
		Restart();
		Load("GamePlay");
		PlayRound(0);
		Assert.Contains("music off", Output);
		Assert.DoesNotContain("sound: hit", Output);
	}

	[Fact]
	public void MenuButtonsStartPlayOpenHelpAndBackOpensRating(){
		NoAds();
		Load("Menu");
		Program.Click("HelpButton");
		Assert.NotNull(Find("HelpScreen"));
		Program.Click("CloseButton");
		Host.Wait(0.2f);
		Program.Key(KeyCode.Escape);
		Assert.NotNull(Find("RatingScreenWithoutAds"));
		Program.Click("CancelButton");
		Host.Wait(0.2f);
		Program.Click("PlayButton");
		Assert.EndsWith("scene loaded: GamePlay\n", Output);
	}

	[Fact]
	public void HighScoreSurvivesARestart(){
		Load("GamePlay");
		PlayRound(1);
		Restart();
		Load("GamePlay");
		PlayRound(0);
		Assert.Equal("1", Text("BestScoreLabelFront"));
	}

	[Fact]
	public void PhoneHearsThePlusOneButtonAndTheSessionEnd(){
		Load("GamePlay");
		Assert.Contains("enablePlusOneButton(False, 6, 10, 800, 1)", Output);
		Program.Click("PauseButton");
		Assert.Contains("enablePlusOneButton(False, 6, 0, 800, 1)", Output);
		Program.Key(KeyCode.Escape);
		// The first Escape closes the help screen, and the second opens the rating screen, which
		// holds the quit button.
		Program.Key(KeyCode.Escape);
		Program.Click("QuitButton");
		// Quit prints its own line first; the session-end call that each component's
		// OnApplicationQuit may send comes after it.
		Assert.EndsWith("quit\nphone: com.examplestudio.utilities.Utilities.endSessionLog()\n", Output);
	}
}
