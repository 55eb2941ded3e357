using UnityEngine;
using EventExtensions;

// Watches for the device's back key (Escape in the engine) and tells its listeners once per press.
public class EscapeListener : MonoBehaviour
{
	public static event EventDelegate EscapeEvent;

	static EscapeListener instance;

	// Only the first call makes the listener; it lives under the persistent anchor
	public static void Create() {
		if (instance == null) {
			instance = CreationHelper.SpawnScriptInstance<EscapeListener>(PersistentAnchor.Get());
		}
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			EscapeEvent.Fire();
		}
	}
}
