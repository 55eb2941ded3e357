using UnityEngine;

public static class CreationHelper
{
	// A new game object named after the script, holding only that script
	public static T SpawnScriptInstance<T>() where T : Component {
		return SpawnScriptInstance<T>(null);
	}

	// The same, placed under the parent (none when it is null)
	public static T SpawnScriptInstance<T>(Transform parent) where T : Component {
		GameObject go = new GameObject(typeof(T).Name);
		go.transform.parent = parent;
		return go.AddComponent<T>();
	}

	// Makes a copy of the prefab under the parent, at the given local position, keeping the
	// prefab's own local rotation and scale.
	public static GameObject SpawnLocal(GameObject prefab, Transform parent, Vector3 localPosition) {
		GameObject go = Object.Instantiate(prefab, parent);
		go.transform.localPosition = localPosition;
		return go;
	}

	// The same for a prefab loaded as a plain object; returns its script of type T
	public static T SpawnLocal<T>(Object prefab, Transform parent, Vector3 localPosition) where T : Component {
		return SpawnLocal(prefab as GameObject, parent, localPosition).GetComponent<T>();
	}
}
