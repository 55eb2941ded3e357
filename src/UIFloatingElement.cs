using UnityEngine;

// A UI element laid out for a 9:16 screen that keeps its place relative to the screen's sides
// on other shapes.
public class UIFloatingElement : MonoBehaviour {
	
	// The width to height ratio the UI was laid out for.
	private const float referenceRange = 0.5625f;
	
	// Moves the element sideways in proportion to the screen's width, so an element near an edge
	// stays near it on a wider or narrower screen. Meant to run once, before the position is used.
	public void AdjustPosition() {
		Vector3 position = transform.localPosition;
		position.x = position.x * Device.UIRange / referenceRange;
		transform.localPosition = position;
	}
}
