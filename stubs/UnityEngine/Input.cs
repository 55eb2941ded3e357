// Engine stand-in: Input (mouse, keys and gyroscope values set by the host).
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		private static readonly bool[] held = new bool[3];
		private static readonly bool[] pressed = new bool[3];
		private static readonly bool[] released = new bool[3];
		private static readonly HashSet<KeyCode> keysPressed = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }
		// The device lies still.
		public static Vector3 acceleration { get; }
		public static Gyroscope gyro { get; private set; } = new Gyroscope();

		/// <summary>Host side: press or release a button; Down/Up then hold until the end of the next frame.</summary>
		public static void SetMouseButton(int button, bool down)
		{
			if(down && !held[button]) {
				pressed[button] = true;
			}
			if(!down && held[button]) {
				released[button] = true;
			}
			held[button] = down;
		}

		public static bool GetMouseButton(int button) { return held[button]; }
		public static bool GetMouseButtonDown(int button) { return pressed[button]; }
		public static bool GetMouseButtonUp(int button) { return released[button]; }

		/// <summary>Host side: a key press (the device's back key is Escape); GetKeyDown is true until the end of the next frame.</summary>
		public static void PressKey(KeyCode key) { keysPressed.Add(key); }

		public static bool GetKeyDown(KeyCode key) { return keysPressed.Contains(key); }

		/// <summary>Called by the frame loop at the end of each frame: Down/Up last exactly one frame.</summary>
		internal static void EndFrame()
		{
			for(int i = 0; i < pressed.Length; i++) {
				pressed[i] = false;
				released[i] = false;
			}
			keysPressed.Clear();
		}

		internal static void Reset()
		{
			EndFrame();
			for(int i = 0; i < held.Length; i++) {
				held[i] = false;
			}
			mousePosition = Vector3.zero;
			gyro = new Gyroscope();
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public class Gyroscope
	{
		internal Gyroscope() {}

		public bool enabled { get; set; }
		public float updateInterval { get; set; }
		// Set by the host.
		public Vector3 gravity { get; set; }
	}
}
