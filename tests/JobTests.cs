/*
 * Drives the game scene end to end: each test loads it with Play.Load or takes it over with
 * Play.Shared, feeds input through Host.Do commands such as press, click, wheel, slide, resize and
 * move, lets time pass with Host.Run, and then checks components found by name, tile digits and
 * colours, the recorded sounds and the stubbed screen, audio and preference state. That state
 * lives in static classes and in a preferences file, so what one test leaves can reach the next,
 * and some tests put back what they change, such as the volume or the window size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job, through the example's scene and input.
public class JobTests
{
	[Fact]
	public void OpeningOpensTheFaderShowsTheTitleTurnsTheButtonsOnAndDeals()
	{
		Play.Load();
		Assert.True(Host.Find<Image>("Fader").enabled);
		Assert.Equal("0.3.1", Host.Find<Text>("VersionText").text);
		Assert.False(Play.On("StartButton"));
		// At the stub's fixed 1/60 s step three seconds are 180 frames; by then the fader must be
		// gone and every main button on.
		Host.Run(3.0f);
		Assert.False(Host.Find<Image>("Fader").enabled);
		Assert.Null(Host.Find<Image>("TitleImage"));
		Assert.All(new[] { "QuitButton", "HelpButton", "StartButton", "AudioButton", "WinSizeButton" }, b => Assert.True(Play.On(b)));
		Assert.All(Play.Board(), d => Assert.InRange(d, 1, 9));
	}

	[Fact]
	public void StartDealsAFreshBoardAndClearsTheHistory()
	{
		Play.Shared();
		Play.Join(Play.Pair());
		Assert.True(Play.On("PrevButton"));
		Host.Do("press StartButton");
		Assert.All(Play.Board(), d => Assert.InRange(d, 1, 9));
		// A fresh deal empties the history, so neither backward button stays on.
		Assert.False(Play.On("FirstButton") || Play.On("PrevButton"));
	}

	[Fact]
	public void MoveOffersNeighboursWithinOneJoinsThePairAndCancels()
	{
		Play.Shared();
		// A neighbour of the tile whose digit lies that far apart, or null.
		string Apart(string theTile, int theLeast, int theMost)
		{
			// The is var pattern binds the absolute difference once, so both bounds test the same
			// gap.
			return Play.Neighbours(theTile).FirstOrDefault(n => Math.Abs(Play.Digit(n) - Play.Digit(theTile)) is var theGap && theLeast <= theGap && theGap <= theMost);
		}
		// The first tile has a neighbour that can join and one two apart.
		bool IsFirst(string theTile) { return Apart(theTile, 0, 1) != null && Apart(theTile, 2, 2) != null; }
		// Deals up to 20 boards until some tile has both kinds of neighbour; if none does, First
		// below throws and the test fails.
		for (int i = 0; i < 20 && !Play.Tiles().Any(IsFirst); i++)
		{
			Host.Do("press StartButton");
		}
		var theFirst = Play.Tiles().First(IsFirst);
		var (theSecond, theFar) = (Apart(theFirst, 0, 1), Apart(theFirst, 2, 2));
		int a = Play.Digit(theFirst), b = Play.Digit(theSecond);
		Host.Do("click " + theFirst);
		// The picked tile is tinted and the neighbour two apart is greyed out.
		Assert.Equal("#CCBBBB", Play.Colour(theFirst));
		Assert.Equal("#555555", Play.Colour(theFar));
		foreach (var theTile in Play.Tiles().Where(t => t != theFirst))
		{
			// A tile is offered only if it neighbours the pick and its digit differs by at most
			// one; all other tiles are greyed.
			bool isOffered = Play.Neighbours(theFirst).Contains(theTile) && Math.Abs(Play.Digit(theTile) - a) <= 1;
			Assert.Equal(isOffered ? "#FFFFFF" : "#555555", Play.Colour(theTile));
		}
		Assert.Equal("Select", Play.Sounds());
		// Clicking the picked tile again cancels the pick and gives every tile the plain colour.
		Host.Do("click " + theFirst);
		Assert.All(Play.Tiles(), t => Assert.Equal("#EEEEEE", Play.Colour(t)));
		Play.Join((theFirst, theSecond));
		Assert.Equal(-1, Play.Digit(theFirst));
		// The first tile empties and the second keeps the last digit of the sum, e.g. 7 and 8 give
		// 15 and so 5.
		Assert.Equal((a + b) % 10, Play.Digit(theSecond));
		Assert.Equal("Select, Tile", Play.Sounds());
	}

	[Fact]
	public void DeadEndShowsOnlyWhileTilesAreLeftThatCannotJoin()
	{
		Play.Shared();
		// At most 50 moves while a joinable pair remains; the dead-end image must stay hidden
		// throughout.
		for (int i = 0; i < 50 && Play.Pair() != null; i++)
		{
			Assert.False(Host.Find<Image>("DeadendDisplay").enabled);
			Play.Join(Play.Pair());
		}
		Assert.Null(Play.Pair());
		// With no pair left, the image shows exactly when some tile still holds a positive digit.
		Assert.Equal(Play.Board().Any(d => 0 < d), Host.Find<Image>("DeadendDisplay").enabled);
		Host.Do("press PrevButton");
		// The board one step back still had a pair, so the image is hidden there.
		Assert.False(Host.Find<Image>("DeadendDisplay").enabled);
		Host.Do("press LastButton");
		Assert.Equal(Play.Board().Any(d => 0 < d), Host.Find<Image>("DeadendDisplay").enabled);
		// The last move: only two neighbouring 5s are left, set as a restore sets them.
		Host.Do("press PrevButton");
		// The first tile and its first neighbour become the last pair.
		var theLast = (Play.Tiles()[0], Play.Neighbours(Play.Tiles()[0])[0]);
		foreach (var theTile in Play.Tiles())
		{
			// Every other tile gets 0 and the pair gets 5; joining gives (5 + 5) % 10 = 0, after
			// which every tile must read -1 and no dead end may show.
			Host.Find<GameTileController>(theTile).SetNumber(theTile == theLast.Item1 || theTile == theLast.Item2 ? 5 : 0);
		}
		Play.Join(theLast);
		Assert.All(Play.Board(), d => Assert.Equal(-1, d));
		Assert.False(Host.Find<Image>("DeadendDisplay").enabled);
	}

	[Fact]
	public void HistoryButtonsAndWheelRestoreBoardsAndALaterMoveDropsTheRest()
	{
		Play.Shared();
		// Board 0 is the deal; boards 1 and 2 follow the two moves.
		var theBoards = new[] { Play.Board(), null, null };
		for (int i = 1; i < 3; i++)
		{
			Play.Join(Play.Pair());
			theBoards[i] = Play.Board();
		}
		// Drains the sounds of the moves, so the next check sees only the undo sound.
		Play.Sounds();
		Host.Do("press PrevButton");
		Assert.Equal(theBoards[1], Play.Board());
		Assert.Equal("Undo1", Play.Sounds());
		// In the middle of the history all four buttons are on.
		Assert.All(new[] { "FirstButton", "PrevButton", "NextButton", "LastButton" }, b => Assert.True(Play.On(b)));
		Host.Do("press FirstButton");
		Assert.Equal(theBoards[0], Play.Board());
		Assert.Equal("Undo2", Play.Sounds());
		Assert.False(Play.On("FirstButton") || Play.On("PrevButton"));
		// A positive wheel step moves one board forward.
		Host.Do("wheel 1");
		Assert.Equal(theBoards[1], Play.Board());
		Host.Do("press LastButton");
		Assert.Equal(theBoards[2], Play.Board());
		Assert.Equal("Undo1, Undo2", Play.Sounds());
		Assert.False(Play.On("NextButton") || Play.On("LastButton"));
		// Stepping back to board 1 and then moving drops board 2, so the forward buttons turn off.
		Host.Do("wheel -1");
		Play.Join(Play.Pair());
		Assert.False(Play.On("NextButton") || Play.On("LastButton"));
		var theNewest = Play.Board();
		Host.Do("press PrevButton");
		Assert.Equal(theBoards[1], Play.Board());
		Host.Do("press NextButton");
		// Next now leads to the new board, not the dropped one.
		Assert.Equal(theNewest, Play.Board());
	}

	[Fact]
	public void HelpFadesToGreenOpensPageOneSwitchesTabsAndCloses()
	{
		Play.Shared();
		Host.Do("press HelpButton");
		var theFade = Host.Find<Image>("Fader").color;
		// Compared at three decimals so float error does not matter.
		Assert.Equal((0.133f, 0.4f, 0.2f), (MathF.Round(theFade.r, 3), MathF.Round(theFade.g, 3), MathF.Round(theFade.b, 3)));
		// Page one shows its region of the help sprite, and its own tab is off.
		Assert.Equal(new Rect(0, 544, 512, 480), Host.Find<Image>("HelpContent").sprite.rect);
		Assert.False(Play.On("PageButton1"));
		Host.Do("press PageButton3");
		Assert.Equal(new Rect(0, 64, 512, 480), Host.Find<Image>("HelpContent").sprite.rect);
		Assert.True(Play.On("PageButton1"));
		Assert.False(Play.On("PageButton3"));
		Host.Do("press CloseButton");
		// Closing destroys the panel and hides the fader again.
		Assert.Null(Host.Find<Transform>("HelpPanel"));
		Assert.False(Host.Find<Image>("Fader").enabled);
	}

	[Fact]
	public void VolumeSliderPlaysTheTestSoundEasesTheVolumeAndTheNextStartReadsItBack()
	{
		Play.Shared();
		Host.Do("press AudioButton");
		float theOld = AudioListener.volume;
		var theVolumes = new List<float>();
		var theProbe = new GameObject("Probe");
		// The probe records the listener volume on each of its updates while the slide runs.
		theProbe.AddComponent<Probe>().itsUpdate = () => theVolumes.Add(AudioListener.volume);
		Host.Do("slide AudioSlider 800");
		UnityEngine.Object.Destroy(theProbe);
		// For 800 this is (101^0.8 − 1) / 100, about 0.391.
		float theVolume = (MathF.Pow(101.0f, 0.8f) - 1.0f) / 100.0f;
		// It eases: a frame after the slider moves, the volume lies between the old and the new.
		Assert.True(theOld < theVolumes[1] && theVolumes[1] < theVolume);
		Assert.Equal(theVolume, AudioListener.volume, 4);
		// The slider's 800 is saved as an int, and the stub's preferences file outlasts the test
		// run.
		Assert.Equal(800, PlayerPrefs.GetInt("AudioVolume", 0));
		Assert.Equal("AudioTest (loop), AudioTest stopped", Play.Sounds());
		Host.Do("press CloseButton");
		Assert.Null(Host.Find<Slider>("AudioSlider"));
		// Resetting the volume before the reload shows that the next start reads it back from the
		// preferences.
		AudioListener.volume = 1.0f;
		Play.Load();
		Host.Run(3.0f);
		Assert.Equal(theVolume, AudioListener.volume, 4);
		Host.Do("press AudioButton");
		Assert.Equal(800, Host.Find<Slider>("AudioSlider").value);
		Host.Do("press CloseButton");
	}

	[Fact]
	public void WindowSizeTogglesFullScreenFitAndResetResizeTheWindow()
	{
		Play.Shared();
		Host.Do("press WinSizeButton");
		Assert.True(Host.Find<Toggle>("Size1280").isOn);
		Assert.False(Play.On("Size1280"));
		Host.Do("toggle Size1920");
		Assert.Equal((1920, 1080, false), (Screen.width, Screen.height, Screen.fullScreen));
		Assert.True(Host.Find<Toggle>("Size1920").isOn);
		Host.Do("toggle FullScreen");
		Assert.True(Screen.fullScreen);
		Assert.True(Host.Find<Toggle>("FullScreen").isOn);
		Host.Do("resize 1700 900");
		// A size that matches no toggle shows as an extra label with an asterisk and makes Fit
		// available.
		Assert.Equal("1700×900*", Host.Find<Transform>("SizeOther").Find("Label").GetComponent<Text>().text);
		Assert.True(Play.On("FitButton"));
		Host.Do("press FitButton");
		// Fit keeps 16:9: the 900-pixel height allows 1600 wide, which fits within 1700.
		Assert.Equal((1600, 900), (Screen.width, Screen.height));
		Assert.False(Play.On("FitButton"));
		Host.Do("press ResetButton");
		Assert.Equal((1280, 720), (Screen.width, Screen.height));
		// Reset goes back to 1280×720 and removes the extra size toggle.
		Assert.Null(Host.Find<Toggle>("SizeOther"));
		Assert.True(Host.Find<Toggle>("Size1280").isOn);
		Host.Do("press CloseButton");
	}

	[Fact]
	public void LetterboxKeepsTheMainViewAt16By9AndTheBackCameraFillsTheBars()
	{
		Play.Shared();
		var theMain = Host.Find<Camera>("Main Camera");
		var theBack = Host.Find<Camera>("BackCamera");
		// At 1600×720 a 16:9 view is 1280 wide, so the rect is 0.8 wide with 0.1 bars on each
		// side.
		Host.Do("resize 1600 720");
		Assert.Equal(new Rect(0.1f, 0, 0.8f, 1), Round(theMain.rect));
		Assert.True(theBack.enabled);
		Host.Do("resize 1280 1000");
		// At 1280×1000 the view is 720 high, so the rect is 0.72 high with 0.14 bars above and
		// below.
		Assert.Equal(new Rect(0, 0.14f, 1, 0.72f), Round(theMain.rect));
		Host.Do("resize 1280 720");
		Assert.Equal(new Rect(0, 0, 1, 1), theMain.rect);
		// At exactly 16:9 there are no bars, so the back camera is off and keeps a full rect.
		Assert.False(theBack.enabled);
		Assert.Equal(new Rect(0, 0, 1, 1), theBack.rect);

		// Each load destroys the last scene's cameras; the new main camera must still letterbox.
		for (int i = 0; i < 10; i++)
		{
			Play.Load();
		}
		Play.Spoil();
		Host.Run(0.1f);
		Host.Do("resize 1600 720");
		Assert.Equal(new Rect(0.1f, 0, 0.8f, 1), Round(Host.Find<Camera>("Main Camera").rect));
	}

	internal static Rect Round(Rect theRect)
	{
		// Rounds to four decimals so results like 0.099999994 compare equal to 0.1.
		return new Rect(MathF.Round(theRect.x, 4), MathF.Round(theRect.y, 4), MathF.Round(theRect.width, 4), MathF.Round(theRect.height, 4));
	}

	[Fact]
	public void CursorFollowsWhatIsUnderTheMouse()
	{
		Play.Shared();
		var (theFirst, theSecond) = Play.Pair().Value;
		// A tile that is neither the picked one nor its neighbour, so it cannot be joined to it.
		var theBlocked = Play.Tiles().First(t => !Play.Neighbours(theFirst).Contains(t) && t != theFirst);
		// At pixel (2, 2), near the bottom-left corner, the test expects nothing under the mouse.
		Host.Do("move 2 2");
		Assert.Equal("CursorNone", Cursor.current.name);
		Host.Do("click " + theFirst);
		Assert.Equal("CursorTile", Cursor.current.name);
		// The stub camera maps the tile's world centre to the screen pixel to move to.
		var thePoint = Camera.main.WorldToScreenPoint(Host.Find<Transform>(theBlocked).position);
		Host.Do($"move {thePoint.x} {thePoint.y}");
		Assert.Equal("CursorBlocked", Cursor.current.name);
		// Clicking the picked tile again cancels the pick for the tests that follow.
		Host.Do("click " + theFirst);
	}

	[Fact]
	public void QuitTurnsTheButtonsOffClosesTheBoardAndEnds()
	{
		Play.Load();
		Host.Run(3.0f);
		Host.Do("press QuitButton");
		Assert.True(Application.isQuitCalled);
		// Quitting turns off all five buttons and empties every tile.
		Assert.All(new[] { "QuitButton", "HelpButton", "StartButton", "AudioButton", "WinSizeButton" }, b => Assert.False(Play.On(b)));
		Assert.All(Play.Board(), d => Assert.Equal(-1, d));
		Play.Spoil();
	}
}
