// Engine stand-in: GameObject, a named node that holds components and can be switched on and off.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		private bool active = true;
		// A prefab: held by the host for Resources.Load and Instantiate, never part of the running scene.
		internal bool isAsset;

		public GameObject(string name) : this(name, true, null) {}

		internal GameObject(string name, bool active, Transform parent)
		{
			this.name = name;
			this.active = active;
			transform = new Transform();
			transform.go = this;
			components.Add(transform);
			if(parent != null) {
				transform.parentTransform = parent;
				parent.children.Add(transform);
				isAsset = parent.gameObject.isAsset;
			}
			if(!isAsset) {
				Host.gameObjects.Add(this);
			}
		}

		public Transform transform { get; }

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get {
				if(destroyed || isAsset || !active) {
					return false;
				}
				Transform parent = transform.parentTransform;
				return parent == null || parent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if(active != value) {
				Host.ChangeActivation(this, () => active = value);
			}
		}

		// ---- Components ----

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.go = this;
			components.Add(c);
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null && !isAsset) {
				Host.behaviours.Add(mb);
				if(activeInHierarchy && !Host.loading) {
					mb.Activate();
				}
			}
			return c;
		}

		public T GetComponent<T>()
		{
			foreach(Component c in components) {
				if(c is T) {
					return (T)(object)c;
				}
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var found = new List<T>();
			foreach(GameObject node in Subtree()) {
				if(includeInactive || node.activeInHierarchy) {
					foreach(Component c in node.components) {
						if(c is T) {
							found.Add((T)(object)c);
						}
					}
				}
			}
			return found.ToArray();
		}

		/// <summary>This object and all below it, parents before children.</summary>
		internal List<GameObject> Subtree()
		{
			var nodes = new List<GameObject> { this };
			for(int i = 0; i < nodes.Count; i++) {
				foreach(Transform child in nodes[i].transform.children) {
					nodes.Add(child.gameObject);
				}
			}
			return nodes;
		}

		// ---- Messages ----

		/// <summary>Calls the method of that name, private ones too, on every script of an active object.</summary>
		public void SendMessage(string methodName) { SendMessage(methodName, null); }

		/// <summary>The same, passing value to a method that takes a parameter (as the engine's physics sends OnTriggerEnter).</summary>
		public void SendMessage(string methodName, object value)
		{
			if(!activeInHierarchy) {
				return;
			}
			bool received = false;
			foreach(Component c in components.ToArray()) {
				MonoBehaviour mb = c as MonoBehaviour;
				if(mb != null && !mb.destroyed && mb.CallMessage(methodName, value)) {
					received = true;
				}
			}
			if(!received) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}
}
