using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The host's part that Unity would play: it loads the scene, runs the frames, turns typed commands
/// into mouse input and UI events, and prints the screen as text.
/// </summary>
public static class Host
{
	private static GameObject itsScene;

	public static void Load()
	{
		Application.isQuitCalled = false;
		itsScene = SceneBuilder.Load();
	}

	// Runs the game for that long; it stops after the frame in which the game quits.
	public static void Run(float theSeconds)
	{
		for (int i = Mathf.RoundToInt(theSeconds * 60.0f); 0 < i && !Application.isQuitCalled; i--)
		{
			Engine.RunFrame();
		}
	}

	// One typed command, then one second of the game. Returns what the host has to say, or null.
	public static string Do(string theLine)
	{
		var theWords = theLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string theSaid = null;
		try
		{
			switch (theWords.FirstOrDefault())
			{
				case "show":
					break;
				case "wait":
					Run(Number(theWords[1]));
					break;
				case "move":
					Input.mousePosition = new Vector3(Number(theWords[1]), Number(theWords[2]), 0.0f);
					break;
				case "click":
					theSaid = theWords.Length == 3 ? Click(new Vector3(Number(theWords[1]), Number(theWords[2]), 0.0f)) : Click(theWords[1]);
					break;
				case "wheel":
					// One notch at a time, each taken in its own 0.1 s batch.
					for (int i = (int)Number(theWords[1]); i != 0; i -= Math.Sign(i))
					{
						Input.mouseScrollDelta = new Vector2(0.0f, Math.Sign(i));
						Run(0.2f);
					}
					break;
				case "press":
					theSaid = Use<Button>(theWords[1], theButton => theButton.onClick.Invoke());
					break;
				case "toggle":
					theSaid = Use<Toggle>(theWords[1], theToggle => theToggle.isOn = !theToggle.isOn);
					break;
				case "slide":
					// A drag: the button is held while the slider moves; the value is read before it goes down.
					float theValue = Number(theWords[2]);
					theSaid = Use<Slider>(theWords[1], theSlider =>
					{
						Input.SetMouseButton(0, true);
						theSlider.value = theValue;
						Run(0.1f);
						Input.SetMouseButton(0, false);
					});
					break;
				case "resize":
					Screen.SetResolution((int)Number(theWords[1]), (int)Number(theWords[2]), false);
					break;
				default:
					theSaid = "unknown command: " + theLine + " (show, wait, move, click, wheel, press, toggle, slide, resize, quit)";
					break;
			}
		}
		catch (Exception theError) when (theError is FormatException || theError is IndexOutOfRangeException)
		{
			theSaid = "cannot read: " + theLine;
		}
		Run(1.0f);
		return theSaid;
	}

	private static float Number(string theWord)
	{
		return float.Parse(theWord, CultureInfo.InvariantCulture);
	}

	// A left click at a screen pixel, through the game's own mouse dispatch.
	private static string Click(Vector3 thePoint)
	{
		Input.mousePosition = thePoint;
		Input.SetMouseButton(0, true);
		Engine.RunFrame();
		Input.SetMouseButton(0, false);
		return null;
	}

	// A left click at the centre of a shown object, such as a tile.
	private static string Click(string theName)
	{
		var theObject = Find<Transform>(theName);
		return theObject ? Click(Camera.main.WorldToScreenPoint(theObject.position)) : "nothing shown is called " + theName;
	}

	// A UI element takes the input only when it is interactable and no shown panel or the fader lies over it.
	private static string Use<T>(string theName, Action<T> theAction) where T : Selectable
	{
		var theElement = Find<T>(theName);
		if (!theElement)
		{
			return "no " + typeof(T).Name.ToLower() + " shown is called " + theName;
		}
		if (!theElement.interactable || Covered(theElement.transform))
		{
			return theName + " takes no input now";
		}
		try
		{
			theAction(theElement);
		}
		catch (Exception theError)
		{
			Console.Error.WriteLine(theError);
		}
		return null;
	}

	// The shown object of that name that has a T.
	public static T Find<T>(string theName) where T : Component
	{
		return itsScene.transform.GetComponentsInChildren<T>().FirstOrDefault(c => c.gameObject.name == theName);
	}

	// The fader and the full-screen panels carry the scene's only box colliders.
	private static bool Covered(Transform theElement)
	{
		return itsScene.transform.GetComponentsInChildren<BoxCollider2D>().Any(c => c.enabled && !IsUnder(theElement, c.transform));
	}

	private static bool IsUnder(Transform theNode, Transform theRoot)
	{
		for (; theNode != null; theNode = theNode.parent)
		{
			if (theNode == theRoot)
			{
				return true;
			}
		}
		return false;
	}

	// What the window shows, as text.
	public static string Show()
	{
		var theText = new StringBuilder();
		theText.AppendLine($"== time {Time.time:0.00} s, window {Screen.width}x{Screen.height}{(Screen.fullScreen ? " full screen" : "")}, volume {AudioListener.volume:0.000}, cursor {(Cursor.current ? Cursor.current.name : "system")}");
		var theFader = Find<Image>("Fader");
		theText.AppendLine(theFader.enabled ? $"fader: covers the view, alpha {theFader.color.a:0.00}" : "fader: open");
		var theTitle = Find<Image>("TitleImage");
		if (theTitle)
		{
			theText.AppendLine($"title: alpha {theTitle.color.a:0.00}, version {Find<Text>("VersionText").text}");
		}
		theText.AppendLine("board (digit or empty, colour):");
		var theDigits = GameSpriteProvider.GetTileDigit();
		foreach (var theRow in itsScene.transform.GetComponentsInChildren<GameTileController>().GroupBy(t => int.Parse(t.gameObject.name.Split('_')[2])).OrderByDescending(g => g.Key))
		{
			theText.AppendLine($"  row {theRow.Key,2}: " + string.Join(", ", theRow.Select(t =>
			{
				var theBody = t.transform.Find("TileBody").GetComponent<SpriteRenderer>();
				var theDigit = t.transform.Find("TileDigit").GetComponent<SpriteRenderer>();
				return t.gameObject.name + " " + (theBody.enabled ? Array.IndexOf(theDigits, theDigit.sprite) + " " + Hex(theBody.color) : "empty");
			})));
		}
		if (Find<Image>("DeadendDisplay").enabled)
		{
			theText.AppendLine("dead end: no pair can join");
		}
		theText.AppendLine("buttons: " + string.Join(", ", itsScene.transform.GetComponentsInChildren<Button>().Select(b => b.gameObject.name + (b.interactable ? " on" : " off"))));
		var theToggles = itsScene.transform.GetComponentsInChildren<Toggle>();
		if (theToggles.Any())
		{
			theText.AppendLine("toggles: " + string.Join(", ", theToggles.Select(t => $"{t.gameObject.name} \"{t.transform.Find("Label").GetComponent<Text>().text}\" [{(t.isOn ? "x" : " ")}]{(t.interactable ? " on" : " off")}")));
		}
		foreach (var theSlider in itsScene.transform.GetComponentsInChildren<Slider>())
		{
			theText.AppendLine($"slider: {theSlider.gameObject.name} {theSlider.value:0} ({Find<Text>("AudioValue").text}){(theSlider.interactable ? " on" : " off")}");
		}
		if (Find<Transform>("HelpPanel"))
		{
			theText.AppendLine("panel: Help, page at " + Find<Image>("HelpContent").sprite?.rect);
		}
		if (Find<Transform>("SettingPanel"))
		{
			theText.AppendLine("panel: Setting, " + (Find<Transform>("AudioSetting") ? "sound volume" : "window size"));
		}
		theText.AppendLine("cameras: " + string.Join(", ", itsScene.transform.GetComponentsInChildren<Camera>().Select(c => $"{c.gameObject.name} {c.rect}{(c.enabled ? "" : " off")}")));
		theText.AppendLine("sounds: " + string.Join(", ", AudioSource.played));
		AudioSource.played.Clear();
		return theText.ToString();
	}

	// A colour as the screen shows it, e.g. #EEEEEE.
	public static string Hex(Color theColor)
	{
		return "#" + Mathf.RoundToInt(theColor.r * 255.0f).ToString("X2") + Mathf.RoundToInt(theColor.g * 255.0f).ToString("X2") + Mathf.RoundToInt(theColor.b * 255.0f).ToString("X2");
	}
}
