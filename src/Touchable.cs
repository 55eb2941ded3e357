using UnityEngine;

// Base of what can be touched: the STouchSCamController of a camera calls these on the Touchable
// whose collider is under the pointer. Each subclass overrides the ones it needs.
public class Touchable : MonoBehaviour {

	// A touch started on this object.
	public virtual void OnTouchDown() {
	}

	// The touch that started here is still held; called every frame after the down.
	public virtual void OnTouchDrag() {
	}

	// The touch that started here was released, wherever the pointer is now.
	public virtual void OnTouchUp() {
	}
}
