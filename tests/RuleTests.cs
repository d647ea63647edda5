/*
 * Checks the game's rules and the error paths of its fader, screen, camera, click and volume code,
 * each test starting from the scene that Play.Shared hands back. Because that scene is shared
 * across tests, the tests that change the window, camera rect or volume set them back before they
 * end, so the next test sees the base 1280 by 720 window.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
	[Fact]
	public void DealGivesDigitsOneToNineThatSumToZeroModuloTenWithAPairThatCanJoin()
	{
		Play.Shared();
		// Each StartButton press deals a new board, so the checks cover five deals.
		for (int i = 0; i < 5; i++)
		{
			Assert.All(Play.Board(), d => Assert.InRange(d, 1, 9));
			Assert.Equal(0, Play.Board().Sum() % 10);
			Assert.NotNull(Play.Pair());
			Host.Do("press StartButton");
		}
	}

	[Fact]
	public void NeighbourSlotsAreMutual()
	{
		Play.Shared();
		foreach (var theTile in Play.Tiles())
		{
			var theSlots = Host.Find<TriangleTile>(theTile).GetNeighbor();
			for (int i = 0; i < 3; i++)
			{
				// A neighbour in slot i must name this tile in its own slot i, not merely
				// somewhere among its slots.
				Assert.True(theSlots[i] == null || theSlots[i].GetComponent<TriangleTile>().GetNeighbor()[i].gameObject.name == theTile);
			}
		}
	}

	[Fact]
	public void JoinToZeroEmptiesBothTiles()
	{
		Play.Shared();
		// Redeals up to twenty times until two neighbouring fives appear, whose join the test
		// expects to reach zero.
		for (int i = 0; i < 20 && Play.Pair(5, 5) == null; i++)
		{
			Host.Do("press StartButton");
		}
		var (theFirst, theSecond) = Play.Pair(5, 5).Value;
		Play.Join((theFirst, theSecond));
		Assert.Equal((-1, -1), (Play.Digit(theFirst), Play.Digit(theSecond)));
		// Play.Shared already drained the sound list, so only this join's sounds are left.
		Assert.Equal("Select, Tile, Tile", Play.Sounds());
	}

	[Fact]
	public void FaderCallInTheWrongPhaseIsRefusedButStillCallsBack()
	{
		Play.Shared();
		bool isCalled = false;
		// In the wrong phase the call is refused, yet the callback has already run when it
		// returns.
		GlobalFader.FadeIn(0.5f, () => isCalled = true);
		Assert.True(isCalled);
		Host.Run(1.0f);
		Assert.False(Host.Find<Image>("Fader").enabled);
	}

	[Fact]
	public void ScreenManagerFullScreenAndFitSizesAndFitState()
	{
		Play.Shared();
		ScreenManager.FullScreenWindow(-1);
		Assert.Equal((1920, 1080, true), (Screen.width, Screen.height, Screen.fullScreen));
		ScreenManager.FullScreenWindow(0);
		Assert.Equal((1280, 720, true), (Screen.width, Screen.height, Screen.fullScreen));
		ScreenManager.FullScreenWindow(7);
		Assert.Equal((1904, 1071), (Screen.width, Screen.height));
		Host.Do("resize 1700 900");
		Assert.False(ScreenManager.GetFitState(1));
		ScreenManager.FitWindow(1);
		Host.Run(1.0f);
		// A 1700 by 900 window fits to 16:9 at its height: 900 × 16 / 9 = 1600.
		Assert.Equal((1600, 900), (Screen.width, Screen.height));
		Assert.True(ScreenManager.GetFitState(1));
		Assert.False(ScreenManager.GetFitState(7));
		Host.Do("resize 1280 1000");
		ScreenManager.FitWindow(1);
		// Here the width limits instead: 1280 × 9 / 16 = 720.
		Assert.Equal((1280, 720), (Screen.width, Screen.height));
		Host.Do("resize 1280 720");
	}

	[Fact]
	public void CameraSubRectIsMappedIntoTheLetterbox()
	{
		Play.Shared();
		var theScaler = Host.Find<ScreenManagerCamera>("Main Camera");
		Host.Do("resize 1600 720");
		theScaler.ChangeRect(new Rect(0.5f, 0, 0.5f, 1));
		// At 1600 by 720 the 16:9 letterbox spans 0.1 to 0.9, so the right half maps to x 0.1 +
		// 0.5 × 0.8 = 0.5, width 0.4.
		Assert.Equal(new Rect(0.5f, 0, 0.4f, 1), JobTests.Round(Camera.main.rect));
		theScaler.ChangeRect(new Rect(0, 0, 1, 1));
		Host.Do("resize 1280 720");
	}

	[Fact]
	public void DispatcherSendsASecondQuickClickAsPlusTenAndTheReceiverPassesRightClicksOnlyWhenEnabled()
	{
		Play.Shared();
		var theProbe = new GameObject("Probe");
		try
		{
			theProbe.transform.localPosition = new Vector3(0, 0, -5);
			// The large collider in front makes the click at the screen centre land on the probe.
			theProbe.AddComponent<BoxCollider2D>().size = new Vector2(1000, 1000);
			var theReceiver = theProbe.AddComponent<MouseClickReceiver>();
			var theButtons = new List<int>();
			theReceiver.SetDelegate(theButtons.Add, null, null, null);
			Input.mousePosition = new Vector3(640, 360, 0);
			void Press(int theButton)
			{
				Input.SetMouseButton(theButton, true);
				Engine.RunFrame();
				Input.SetMouseButton(theButton, false);
				Engine.RunFrame();
			}
			Press(0);
			Press(0);
			Press(1);
			// Letting a second pass keeps the next right click from counting as a quick second
			// click.
			Host.Run(1.0f);
			theReceiver.isRightClickEnable = true;
			Press(1);
			Press(1);
			Assert.Equal(new[] { 0, 10, 1, 11 }, theButtons);
		}
		finally
		{
			// Destroyed even on failure, so no later test's clicks land on it.
			Object.Destroy(theProbe);
		}
	}

	[Fact]
	public void VolumeCurveIsClampedAndLinearToPositionIsItsInverse()
	{
		Play.Shared();
		var theManager = Host.Find<AudioVolumeManager>("Setting");
		int thePrevious = theManager.RefVolumePosition();
		theManager.SetVolumePosition(0);
		Assert.Equal(0.0f, AudioListener.volume);
		// 1500 is clamped to the top position 1000.
		theManager.SetVolumePosition(1500);
		Assert.Equal((1000, 1.0f), (theManager.RefVolumePosition(), AudioListener.volume));
		theManager.SetVolumePosition(800);
		Assert.Equal(800, theManager.LinearToPosition(AudioListener.volume));
		theManager.SetVolumePosition(thePrevious);
	}
}
