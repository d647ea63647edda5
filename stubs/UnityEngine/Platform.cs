// Stand-in for the Unity engine: time, input, screen, application, preferences, cursor and sound, fed and read by the host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Time
	{
		public static int frameCount { get; internal set; }
		public static float deltaTime { get { return 1.0f / 60.0f; } }
		public static float time { get { return frameCount / 60.0f; } }
	}

	// The host sets the mouse; a press counts as "down" for the one frame that follows it.
	public static class Input
	{
		private static readonly bool[] itsHeld = new bool[3];
		private static readonly bool[] itsDown = new bool[3];
		public static Vector3 mousePosition { get; set; }
		public static Vector2 mouseScrollDelta { get; set; }
		public static bool GetMouseButton(int button) { return itsHeld[button]; }
		public static bool GetMouseButtonDown(int button) { return itsDown[button]; }

		public static void SetMouseButton(int button, bool pressed)
		{
			itsDown[button] |= pressed && !itsHeld[button];
			itsHeld[button] = pressed;
		}

		internal static void EndFrame()
		{
			Array.Clear(itsDown);
			mouseScrollDelta = Vector2.zero;
		}
	}

	public struct Resolution
	{
		public int width;
		public int height;
	}

	// The window; the monitor is 1920x1080.
	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen { get; private set; }
		public static Resolution currentResolution { get { return new Resolution { width = 1920, height = 1080 }; } }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			Screen.width = width;
			Screen.height = height;
			fullScreen = fullscreen;
		}
	}

	public enum RuntimePlatform { OSXPlayer, WindowsPlayer, LinuxPlayer }

	public static class Application
	{
		public static bool isEditor { get { return false; } }
		public static bool isQuitCalled { get; set; }

		public static RuntimePlatform platform
		{
			get
			{
				return RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
					: RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
			}
		}

		// The version in the build file of the game scripts that ask for it.
		public static string version
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			get { return Assembly.GetCallingAssembly().GetName().Version.ToString(3); }
		}

		// The host ends after the frame in which this is called.
		public static void Quit() { isQuitCalled = true; }
	}

	// Kept as "key=value" lines in a file, so they last to the next start.
	public static class PlayerPrefs
	{
		public static string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "UnityEngine-stand-in", "PlayerPrefs.txt");

		private static Dictionary<string, string> Read()
		{
			return File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=', 2)).ToDictionary(p => p[0], p => p[1]) : new Dictionary<string, string>();
		}

		public static int GetInt(string key, int defaultValue)
		{
			return Read().TryGetValue(key, out var theValue) && int.TryParse(theValue, out var theNumber) ? theNumber : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			var thePrefs = Read();
			thePrefs[key] = value.ToString();
			Directory.CreateDirectory(Path.GetDirectoryName(path));
			File.WriteAllLines(path, thePrefs.Select(p => p.Key + "=" + p.Value));
		}
	}

	public enum CursorMode { Auto }

	public static class Cursor
	{
		// The cursor image shown, null for the system cursor.
		public static Texture2D current { get; private set; }
		public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode) { current = texture; }
	}

	public class AudioClip : Object { }

	public static class AudioListener
	{
		public static float volume { get; set; } = 1.0f;
	}

	// Records what sounds, for the host to show.
	public class AudioSource : Behaviour
	{
		public static readonly List<string> played = new List<string>();
		public AudioClip clip;
		public bool loop;
		public float volume { get; set; } = 1.0f;

		public void Play()
		{
			played.Add(clip.name + (loop ? " (loop)" : ""));
		}

		public void Stop()
		{
			played.Add(clip.name + " stopped");
		}

		public void PlayOneShot(AudioClip clip, float volumeScale) { played.Add(clip.name); }
	}
}
