using UnityEngine;
using EventExtensions;

// A touchable button: a touch fires Pressed (button sounds listen to it) and sends the button's
// action name to its target, which is how the panes' private ...Action methods are reached.
public class ButtonWithEvent : Touchable {

	// Set in the scene: the object that gets the action, and the name of the method to call there.
	public GameObject target;
	public string action;

	public static event EventExtensions.EventDelegate Pressed;

	public override void OnTouchDown() {
		Pressed.Fire();

		target.SendMessage(action);
	}
}
