using UnityEngine;

// Touch dispatcher on a camera. While on, it casts a ray through its camera at the pointer and
// calls OnTouchDown on the Touchable under it at the press, then OnTouchDrag on that same Touchable
// every frame while held and OnTouchUp at the release. Toggled off it does nothing.
public class STouchSCamController : MonoBehaviour {

	// There is one pointer, so one touch at a time: the dispatcher that starts it keeps it until
	// the release, and the other cameras' dispatchers leave it alone.
	static STouchSCamController holder;

	Camera cam;

	// The Touchable the current touch started on.
	Touchable touched;

	void Awake() {
		cam = GetComponent<Camera>();
	}

	void Update() {
		if(Input.GetMouseButtonDown(0)) {
			if(holder == null) {
				touched = TouchableUnderPointer();
				if(touched != null) {
					holder = this;
					touched.OnTouchDown();
				}
			}
		}
		else if(holder == this && Input.GetMouseButton(0)) {
			touched.OnTouchDrag();
		}

		if(holder == this && Input.GetMouseButtonUp(0)) {
			Touchable t = touched;
			Release();
			t.OnTouchUp();
		}
	}

	Touchable TouchableUnderPointer() {
		RaycastHit hit;
		if(Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
			return hit.collider.GetComponent<Touchable>();
		return null;
	}

	void Release() {
		if(holder == this)
			holder = null;
		touched = null;
	}

	// A touch in progress is dropped without an up when the dispatcher goes off.
	void OnDisable() {
		Release();
	}

	public void Toggle(bool enable) {
		enabled = enable;
	}

	public bool IsActive() {
		return enabled;
	}
}
