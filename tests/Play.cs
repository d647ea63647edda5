using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

// Loads the example's own scene and reads what its screen shows. The scripts keep static state for
// the whole process, so the tests share one scene and load a fresh one only where a job needs it.
static class Play
{
	private static bool isShared;

	public static void Load()
	{
		// A prefs file of the run's own, emptied at its first load.
		var thePath = Path.Combine(Path.GetTempPath(), "tiles-test-" + Environment.ProcessId + ".txt");
		if (PlayerPrefs.path != thePath)
		{
			File.Delete(thePath);
			PlayerPrefs.path = thePath;
		}
		UnityEngine.Random.InitState(7);
		Screen.SetResolution(1280, 720, false);
		Host.Load();
		isShared = true;
	}

	// The shared scene after its opening, with no panel open, the base window and a new board.
	public static void Shared()
	{
		if (!isShared || Application.isQuitCalled)
		{
			Load();
			Host.Run(3.0f);
		}
		if (Host.Find<Button>("CloseButton"))
		{
			Host.Do("press CloseButton");
		}
		Host.Do("resize 1280 720");
		Host.Do("press StartButton");
		Sounds();
	}

	// A fresh load spoils the shared scene for the tests after it when it does not end opened.
	public static void Spoil() { isShared = false; }

	public static string[] Tiles()
	{
		return Enumerable.Range(0, 72).Select(i => $"Tile_{i % 6}_{i / 6}").Where(n => Host.Find<Transform>(n)).ToArray();
	}

	// The digit a tile shows, or -1 when it is empty.
	public static int Digit(string theName)
	{
		var theTile = Host.Find<Transform>(theName);
		return theTile.Find("TileBody").GetComponent<SpriteRenderer>().enabled
			? Array.IndexOf(GameSpriteProvider.GetTileDigit(), theTile.Find("TileDigit").GetComponent<SpriteRenderer>().sprite) : -1;
	}

	public static int[] Board() { return Tiles().Select(Digit).ToArray(); }

	public static string Colour(string theName)
	{
		return Host.Hex(Host.Find<Transform>(theName).Find("TileBody").GetComponent<SpriteRenderer>().color);
	}

	public static string[] Neighbours(string theName)
	{
		return Host.Find<TriangleTile>(theName).GetNeighbor().Where(t => t).Select(t => t.gameObject.name).ToArray();
	}

	// Two shown neighbours that can join, the first digits a and b if given; null when there is none.
	public static (string, string)? Pair(int a = -1, int b = -1)
	{
		foreach (var theTile in Tiles().Where(t => 0 < Digit(t) && (a < 0 || Digit(t) == a)))
		{
			foreach (var theOther in Neighbours(theTile).Where(n => 0 < Digit(n) && Math.Abs(Digit(n) - Digit(theTile)) <= 1 && (b < 0 || Digit(n) == b)))
			{
				return (theTile, theOther);
			}
		}
		return null;
	}

	public static void Join((string, string)? thePair)
	{
		Host.Do("click " + thePair.Value.Item1);
		Host.Do("click " + thePair.Value.Item2);
	}

	public static bool On(string theButton) { return Host.Find<Selectable>(theButton).interactable; }

	// The sounds since the last call.
	public static string Sounds()
	{
		var theSounds = string.Join(", ", AudioSource.played);
		AudioSource.played.Clear();
		return theSounds;
	}
}

// Calls back at each frame's Update, so a test can see the frames inside a command.
public class Probe : MonoBehaviour
{
	public Action itsUpdate;

	private void Update() { itsUpdate(); }
}
