// Engine stand-in: Application, Screen, SystemInfo, TouchScreenKeyboard and AndroidJavaClass (values set by the host; the screen is fixed).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>From GAME_DATA_PATH, else "PersistentData" under the working directory; created when needed.</summary>
		public static string persistentDataPath {
			get {
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if(string.IsNullOrEmpty(path)) {
					path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
				}
				path = Path.GetFullPath(path);
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static bool isEditor { get { return false; } }

		// Set by the host; the device starts online.
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

		// URLs the game asked to open, oldest first (read by the host).
		public static readonly List<string> openedURLs = new List<string>();

		public static void OpenURL(string url) { openedURLs.Add(url); }

		/// <summary>The player quits: the engine saves the PlayerPrefs on the way out (the host then ends).</summary>
		public static void Quit() { PlayerPrefs.Save(); }

		internal static void Reset()
		{
			openedURLs.Clear();
			internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}
	}

	public enum NetworkReachability
	{
		NotReachable,
		ReachableViaLocalAreaNetwork
	}

	/// <summary>A portrait screen of 720x1280 whose dpi is unknown (0).</summary>
	public static class Screen
	{
		public static int width { get; } = 720;
		public static int height { get; } = 1280;
		public static float dpi { get; }
	}

	public static class SystemInfo
	{
		public static bool supportsGyroscope { get; set; }
		public static bool supportsAccelerometer { get; set; }
		public static bool supportsShadows { get; }

		internal static void Reset()
		{
			supportsGyroscope = false;
			supportsAccelerometer = false;
		}
	}

	public enum TouchScreenKeyboardType
	{
		Default
	}

	/// <summary>Open gives a keyboard whose text and state the host sets through current.</summary>
	public class TouchScreenKeyboard
	{
		// The keyboard opened last (null when none), for the host to type into.
		public static TouchScreenKeyboard current { get; private set; }

		public static bool visible { get { return current != null && current.active && !current.done && !current.wasCanceled; } }

		public string text { get; set; }
		public bool active { get; set; }
		public bool done { get; set; }
		public bool wasCanceled { get; }

		private TouchScreenKeyboard(string text)
		{
			this.text = text ?? "";
			active = true;
		}

		public static TouchScreenKeyboard Open(string text)
		{
			current = new TouchScreenKeyboard(text);
			return current;
		}

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			return Open(text);
		}

		internal static void Reset() { current = null; }
	}

	/// <summary>No Java here: every call answers the type's default (null for objects and strings).</summary>
	public class AndroidJavaClass : IDisposable
	{
		public AndroidJavaClass(string className) {}

		public ReturnType CallStatic<ReturnType>(string methodName, params object[] args) { return default(ReturnType); }

		public void Dispose() {}
	}
}
