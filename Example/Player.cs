// Stands in for the player's input: touches on buttons and swipes on the play area through the
// cameras' touch dispatchers, typing on the on-screen keyboard, the back key; and the time that
// passes between them (frames of a fixed length, with the engine's physics after each).
using UnityEngine;

public static class Player
{
	public const float dt = 1f / 30f;
	static readonly Vector3 centre = new Vector3(Screen.width / 2, Screen.height / 2, 0f);

	public static void Wait(float seconds)
	{
		for(float t = 0f; t < seconds - 1E-4f; t += dt) {
			Frame();
		}
	}

	static void Frame()
	{
		Host.Frame(dt);
		Contacts.Step();
	}

	// A finger down and up on what is under it
	public static void Tap(Collider under)
	{
		Physics.underPointer = under;
		Input.mousePosition = centre;
		Input.SetMouseButton(0, true);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		Physics.underPointer = null;
	}

	// The button of that action shown on that part of the screen
	public static void Press(Component within, string action)
	{
		foreach(ButtonWithEvent button in within.GetComponentsInChildren<ButtonWithEvent>()) {
			if(button.action == action) {
				Tap(button.GetComponent<Collider>());
				return;
			}
		}
		throw new System.ArgumentException("No " + action + " button on " + within.name);
	}

	// A finger down on the play area, moved 150 px that way, and up
	public static void Swipe(Direction direction)
	{
		Physics.underPointer = Scene.swipeArea;
		Input.mousePosition = centre;
		Input.SetMouseButton(0, true);
		Frame();
		float x = direction == Direction.Left ? -150f : direction == Direction.Right ? 150f : 0f;
		float y = direction == Direction.Forward ? 150f : direction == Direction.Backward ? -150f : 0f;
		Input.mousePosition = centre + new Vector3(x, y, 0f);
		Frame();
		Input.SetMouseButton(0, false);
		Frame();
		Physics.underPointer = null;
	}

	// Types on the keyboard the game opened, and closes it with its done key
	public static void Type(string text)
	{
		TouchScreenKeyboard.current.text = text;
		Frame();
		TouchScreenKeyboard.current.done = true;
		Frame();
	}

	public static void Back()
	{
		Input.PressKey(KeyCode.Escape);
		Frame();
	}
}
