using System;
using UnityEngine;

// Plays the game from typed commands, one a line; see README.md.
public static class Program
{
	public static int Main()
	{
		Host.Load();
		Host.Run(1.0f);
		Console.Write(Host.Show());
		string theLine;
		while (!Application.isQuitCalled && (theLine = Console.ReadLine()) != null && theLine.Trim() != "quit")
		{
			var theSaid = Host.Do(theLine);
			if (theSaid != null)
			{
				Console.WriteLine(theSaid);
			}
			Console.Write(Host.Show());
		}
		// Closing the window (quit, or the end of the input) ends the program where it is, with none of the
		// Quit button's sequence: the screen is printed once more, unless the Quit button has already ended the game.
		if (!Application.isQuitCalled)
		{
			Console.Write(Host.Show());
		}
		return 0;
	}
}
