/*
 * Tests the rules that the jobs rest on: score and high-score keeping, counting and picking ads,
 * drag limits, touch input, pausing, Escape handling, button states and the bird's sprite-sheet
 * animation. Picks loads the menu many times over a given ad list. Bird sets up the menu's
 * animation, and Frames then samples it frame by frame.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules, branches and error paths that the jobs rest on.
/// </summary>
public class RuleTests : GameTest {

	[Fact]
	public void HighScoreIsRaisedOnlyWhenBeatenAndItsCelebrationIsCleared(){
		Load("GamePlay");
		PlayRound(1);
		// One landing beats the fresh high score, and the end of the round clears the celebration
		// flag.
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("HighScore", 0));
		Assert.False(PreviewLabs.PlayerPrefs.GetBool("ShowHighCelebration", true));
		Program.Click("RetryButton");
		// One more frame, as Load takes, lets the retried scene start.
		Host.Frame();
		PlayRound(0);
		// A scoreless round leaves the best at 1 and saves the score as 0.
		Assert.Equal(1, PreviewLabs.PlayerPrefs.GetInt("HighScore", 0));
		Assert.Equal(0, PreviewLabs.PlayerPrefs.GetInt("Score", -1));
	}

	[Fact]
	public void InterstitialShowsOnEverySecondRetryOrMenuPressButNotOnBack(){
		Load("GamePlay");
		PlayRound(0);
		Program.Click("RetryButton");
		Host.Frame();
		PlayRound(0);
		// Escape on the game-over screen also restarts play, but it is not counted. Only the Retry
		// and Menu presses count, and the second of them shows the single interstitial.
		Program.Key(KeyCode.Escape);
		Assert.EndsWith("scene loaded: GamePlay\n", Output);
		Host.Frame();
		PlayRound(0);
		Assert.DoesNotContain("interstitial shown", Output);
		Program.Click("MenuButton");
		Assert.Single(Regex.Matches(Output, "interstitial shown"));
	}

	[Fact]
	public void DraggedPlatformStaysWithinTheSpawnSpan(){
		Load("GamePlay");
		Program.Drag("Log1", 10.0f);
		// Drags past the edge stop at ±4.3, the span that players are dropped in.
		Assert.Equal(4.3f, X("Platform1"));
		Program.Drag("Log1", -10.0f);
		Assert.Equal(-4.3f, X("Platform1"));
	}

	[Fact]
	public void TouchesWorkAsTheMouseDoesOnThePhone(){
		Application.platform = RuntimePlatform.Android;
		Load("GamePlay");
		Program.Drag("Log2", -1.0f);
		// On Android the same drag and click arrive as touches; x is checked to 3 decimals.
		Assert.Equal(-1.0f, X("Platform2"), 3);
		Program.Click("PauseButton");
		Assert.NotNull(Find("HelpScreen"));
	}

	[Fact]
	public void PausedOrFinishedRoundNeitherDropsNorScores(){
		Load("GamePlay");
		Dodge(WaitForDrop());
		Program.Click("PauseButton");
		Host.Wait(6.0f);
		// Six paused seconds neither land the dodged player nor drop another one.
		Assert.Equal("0", Text("ScoreLabelFront"));
		Assert.Single(ActivePlayers());
		Program.Key(KeyCode.Escape);
		// Escape closes the help screen and play resumes: the dodged player lands, the round ends
		// at 1, and no player drops in the 12 s after that.
		PlayRound(0);
		int players = ActivePlayers().Length;
		Host.Wait(12.0f);
		Assert.Equal(players, ActivePlayers().Length);
		Assert.Equal("1", Text("ScoreLabelFront"));
	}

	[Fact]
	public void EscapeClosesTheHelpAndRatingScreensAndResumes(){
		Load("GamePlay");
		Program.Click("PauseButton");
		Program.Key(KeyCode.Escape);
		Assert.Null(Find("HelpScreen"));
		// The second Escape opens the rating screen and the third closes it.
		Program.Key(KeyCode.Escape);
		Program.Key(KeyCode.Escape);
		Assert.Null(Find("RatingScreenWithoutAds"));
		WaitForDrop();
	}

	[Fact]
	public void FullScreenAdPicksAnAppWithAnImage(){
		TGApp first = App("first", "http://ads.example/images/full1.png"), second = App("second", "http://ads.example/images/full2.png"), plain = App("plain", "");
		// An app with an empty image link is never picked; when both apps have images, the 40
		// loads are expected to show each of them.
		Assert.Equal(new[] { "second" }, Picks(plain, second));
		Assert.Equal(new[] { "first" }, Picks(first, plain));
		Assert.Equal(new[] { "first", "second" }, Picks(first, second));
	}

	[Fact]
	public void FullScreenAdWhoseImageFailsToDownloadShowsNothing(){
		// The image download fails, so the ad stays hidden at -100 and the error is printed.
		Picks(App("missing", "http://ads.example/images/missing.jpg"));
		Assert.Equal(-100.0f, X("FullScreenAd"));
		Assert.Contains("error: Fail Whale!", Output);
	}

	static TGApp App(string name, string image){
		return new TGApp { m_applink = name, m_FullScreenAdImageLink = image };
	}

	// The links that the full-screen ad picked over many menu visits, with the ad list given.
	static string[] Picks(params TGApp[] apps){
		NoAds();
		// NoAds keeps the menu from downloading, so the ad picks from the list set here; each
		// app's link is its name.
		TGAds.SharedTGAds().m_listedApps = new ArrayList(apps);
		HashSet<string> links = new HashSet<string>();
		for(int i = 0; i < 40; i++){
			Load("Menu");
			links.Add(Find("FullScreenAd").GetComponent<FullScreenAdController>().m_appRemoteLink);
		}
		return links.OrderBy(l => l).ToArray();
	}

	[Fact]
	public void ToggleButtonKeepsTheTextureItsStateChose(){
		NoAds();
		Load("Menu");
		Input.mousePosition = Camera.main.WorldToScreenPoint(Find("SoundButton").transform.position);
		Input.mouseButtonDown = true;
		Host.Frame();
		// A toggle keeps its state's texture, SoundOn, while it is pressed.
		Assert.Equal("SoundOn", Texture("SoundButton"));
	}

	[Fact]
	public void RatingButtonStateSetsTheStateOfAPlainButton(){
		Load("GamePlay");
		Program.Key(KeyCode.Escape);
		Find("CancelButton").GetComponent<RatingButtonState>().SetState(2);
		Assert.Equal("CancelButton2", Texture("CancelButton"));
	}

	[Fact]
	public void AnimationPlaysAPlayOnceRangeThroughAndHoldsItsLastFrame(){
		SpriteSheetAnimation bird = Bird(true, new Vector3(1.0f, 3.0f, 4.0f));
		// The range (1, 3, …) runs frames 1 to 3; played once, it stops on 3 and turns the
		// animation off.
		Assert.Equal("1,2,3", Frames(2.0f));
		Assert.False(bird.enableAnimation);
	}

	[Fact]
	public void AnimationWrapsItsRangeAndHoldsTheStartOfABackwardRange(){
		Bird(false, new Vector3(1.0f, 3.0f, 4.0f));
		// When looping, 1.1 s wraps back to frame 1; a range whose start lies past its end holds
		// its start frame, 3.
		Assert.Equal("1,2,3,1,2", Frames(1.1f));
		Bird(false, new Vector3(3.0f, 1.0f, 4.0f));
		Assert.Equal("3", Frames(1.1f));
	}

	[Fact]
	public void AnimationSwitchesRangeOrFrameAndIgnoresAnIndexPastTheLastRange(){
		SpriteSheetAnimation bird = Bird(false, new Vector3(1.0f, 3.0f, 4.0f), new Vector3(0.0f, 0.0f, 1.0f));
		Host.Frame();
		bird.SetAnimationIndex(1);
		// Index 1 picks the range (0, 0, …), which shows frame 0; index 2 has no range and changes
		// nothing.
		bird.SetAnimationIndex(2);
		Assert.Equal("0", Frames(1.0f));
		bird.enableAnimation = false;
		// With the animation off, ChangeToImageIndex still shows the given frame.
		bird.ChangeToImageIndex(2);
		Assert.Equal("2", Frames(0.1f));
	}

	static SpriteSheetAnimation Bird(bool once, params Vector3[] ranges){
		NoAds();
		// No frame is run here, so the bird starts in the first frame that Frames runs, after its
		// ranges are set.
		Host.LoadScene("Menu");
		SpriteSheetAnimation bird = Find("Bird").GetComponent<SpriteSheetAnimation>();
		bird.m_bAnimateOnce = once;
		bird.m_animationIndexRanges = ranges;
		return bird;
	}

	// The atlas frames the bird showed, one entry each time it changed; frame n sits at x offset n/8.
	static string Frames(float seconds){
		List<int> frames = new List<int>();
		for(float t = 0.0f; t < seconds; t += Time.deltaTime){
			Host.Frame();
			int frame = (int)System.Math.Round(Find("Bird").renderer.sharedMaterial.mainTextureOffset.x * 8.0f);
			if(frames.Count == 0 || frames.Last() != frame) frames.Add(frame);
		}
		return string.Join(",", frames);
	}
}
