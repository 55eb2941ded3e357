using UnityEngine;

// One game object kept for the whole session: the managers that outlive the panes are put under
// it, and coroutines that must not stop with a pane run on its behaviour.
public class PersistentAnchor : MonoBehaviour
{
	static PersistentAnchor instance;

	// Made on first use
	public static Transform Get() {
		return GetBehaviour().transform;
	}

	public static MonoBehaviour GetBehaviour() {
		if (instance == null) {
			GameObject go = new GameObject("PersistentAnchor");
			DontDestroyOnLoad(go);
			instance = go.AddComponent<PersistentAnchor>();
		}
		return instance;
	}
}
