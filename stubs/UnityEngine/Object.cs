// Engine stand-in: the base of every engine object, with Destroy, Instantiate and FindObjectOfType.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; } = "";

		// An object that was destroyed compares equal to null, as in the engine.
		private static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = IsNull(a), bNull = IsNull(b);
			if(aNull || bNull) {
				return aNull && bNull;
			}
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object ? this == (Object)other : other == null && IsNull(this); }
		public override int GetHashCode() { return RuntimeHelpers.GetHashCode(this); }

		// ---- Destroy ----

		/// <summary>Destroyed at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if(IsNull(obj)) {
				return;
			}
			Host.QueueDestroy(obj);
		}

		/// <summary>
		/// Does nothing in this stub, unlike the engine, which keeps the object when a new scene
		/// loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {}

		internal static void DestroyNow(Object obj)
		{
			if(obj.destroyed) {
				return;
			}
			GameObject go = obj as GameObject;
			Component component = obj as Component;
			if(go != null) {
				Transform parent = go.transform.parent;
				foreach(GameObject node in go.Subtree()) {
					foreach(Component c in node.components.ToArray()) {
						DestroyComponent(c);
					}
					node.destroyed = true;
					Host.gameObjects.Remove(node);
				}
				if(parent != null) {
					parent.children.Remove(go.transform);
				}
			} else if(component != null) {
				if(component is Transform) {
					Debug.LogError("Destroying the transform component is not allowed.");
					return;
				}
				DestroyComponent(component);
				component.gameObject.components.Remove(component);
			} else {
				obj.destroyed = true;
			}
		}

		private static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if(mb != null) {
				mb.Deactivate();
				mb.invokes.Clear();
				if(mb.awoken) {
					mb.CallMessage("OnDestroy");
				}
				Host.behaviours.Remove(mb);
			}
			c.destroyed = true;
		}

		// ---- Find ----

		/// <summary>The first component of type T on an active object (a disabled script counts, as in the engine).</summary>
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach(GameObject go in Host.gameObjects) {
				if(go.activeInHierarchy) {
					T c = go.GetComponent<T>();
					if(c != null) {
						return c;
					}
				}
			}
			return null;
		}

		// ---- Instantiate ----

		public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)Clone(original, go => go.transform.SetParent(parent, false));
		}

		/// <summary>
		/// Copies a hierarchy as the engine does: engine components keep all their state, the game's
		/// scripts get their serialized fields (public or [SerializeField]) and fresh private state,
		/// and references into the copied hierarchy point at the copies. The copy then wakes up.
		/// </summary>
		private static Object Clone(Object original, Action<GameObject> place)
		{
			if(IsNull(original)) {
				throw new ArgumentException("The Object you want to instantiate is null.");
			}
			GameObject sourceRoot = original is Component ? ((Component)original).gameObject : (GameObject)original;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var scripts = new List<KeyValuePair<Component, Component>>();
			GameObject root = CopyStructure(sourceRoot, null, map, scripts);
			root.name = sourceRoot.name + "(Clone)";
			foreach(var pair in scripts) {
				for(Type t = pair.Key.GetType(); t != null && t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
					foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if(IsSerialized(f)) {
							f.SetValue(pair.Value, CopyValue(f.GetValue(pair.Key), map));
						}
					}
				}
			}
			if(place != null) {
				place(root);
			}
			Host.Wake(root);
			return map[original] as Object;
		}

		/// <summary>Copies the objects and their components; the game's scripts are created blank and listed in scripts.</summary>
		private static GameObject CopyStructure(GameObject source, Transform parent, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> scripts)
		{
			GameObject copy = new GameObject(source.name, source.activeSelf, parent);
			map[source] = copy;
			Transform t = copy.transform;
			t.localPosition = source.transform.localPosition;
			t.localRotation = source.transform.localRotation;
			t.localScale = source.transform.localScale;
			map[source.transform] = t;
			foreach(Component c in source.components) {
				if(c is Transform) {
					continue;
				}
				Component cc;
				if(c.GetType().Assembly == typeof(Object).Assembly) {
					cc = (Component)c.MemberwiseClone();
				} else {
					cc = (Component)Activator.CreateInstance(c.GetType(), true);
					scripts.Add(new KeyValuePair<Component, Component>(c, cc));
				}
				cc.go = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach(Transform child in source.transform.children) {
				CopyStructure(child.gameObject, t, map, scripts);
			}
			return copy;
		}

		internal static bool IsSerialized(FieldInfo f)
		{
			if(f.IsInitOnly || f.IsNotSerialized || f.GetCustomAttribute<CompilerGeneratedAttribute>() != null) {
				return false;
			}
			if(!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) {
				return false;
			}
			return IsSerializable(f.FieldType);
		}

		private static bool IsSerializable(Type t)
		{
			if(t.IsArray) {
				return t.GetArrayRank() == 1 && IsSerializable(t.GetElementType());
			}
			if(t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				return IsSerializable(t.GetGenericArguments()[0]);
			}
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
				|| (t.IsValueType && t.Assembly == typeof(Object).Assembly)
				|| (!typeof(Delegate).IsAssignableFrom(t) && t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly);
		}

		private static object CopyValue(object value, Dictionary<object, object> map)
		{
			if(value == null || value is string || value.GetType().IsValueType) {
				return value;
			}
			object mapped;
			if(value is Object) {
				return map.TryGetValue(value, out mapped) ? mapped : value;
			}
			if(value is Array) {
				Array source = (Array)value;
				Array copy = Array.CreateInstance(source.GetType().GetElementType(), source.Length);
				for(int i = 0; i < source.Length; i++) {
					copy.SetValue(CopyValue(source.GetValue(i), map), i);
				}
				return copy;
			}
			if(value is IList) {
				IList list = (IList)Activator.CreateInstance(value.GetType());
				foreach(object item in (IList)value) {
					list.Add(CopyValue(item, map));
				}
				return list;
			}
			object plain = Activator.CreateInstance(value.GetType(), true);
			foreach(FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
				f.SetValue(plain, IsSerialized(f) ? CopyValue(f.GetValue(value), map) : f.GetValue(value));
			}
			return plain;
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute {}
}
