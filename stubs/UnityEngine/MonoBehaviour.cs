// Engine stand-in: MonoBehaviour, the base of the game's scripts: messages, Invoke and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;
		internal readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal readonly List<Coroutine> coroutines = new List<Coroutine>();

		internal sealed class PendingInvoke
		{
			public string method;
			public float due;
			public float repeatRate;
			public bool repeating;
		}

		// ---- Lifecycle, driven by GameObject and Host ----

		/// <summary>The object became active in the hierarchy: Awake once, then OnEnable if enabled.</summary>
		internal void Activate()
		{
			if(!awoken) {
				awoken = true;
				CallMessage("Awake");
				if(destroyed || !go.activeInHierarchy) {
					return;
				}
			}
			if(enabled) {
				SetLive(true);
			}
		}

		/// <summary>The object became inactive: OnDisable if it was enabled; its coroutines end.</summary>
		internal void Deactivate()
		{
			SetLive(false);
			coroutines.Clear();
		}

		internal override void OnEnabledChanged()
		{
			if(awoken && !destroyed && go.activeInHierarchy) {
				SetLive(enabled);
			}
		}

		/// <summary>OnEnable or OnDisable when the script starts or stops taking part in the frame.</summary>
		private void SetLive(bool value)
		{
			if(live != value) {
				live = value;
				CallMessage(value ? "OnEnable" : "OnDisable");
			}
		}

		private static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name)
		{
			var key = new KeyValuePair<Type, string>(type, name);
			MethodInfo found;
			if(!methods.TryGetValue(key, out found)) {
				for(Type t = type; t != null && found == null; t = t.BaseType) {
					foreach(MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if(m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) {
							found = m;
							break;
						}
					}
				}
				methods[key] = found;
			}
			return found;
		}

		/// <summary>Calls the named method if the script has one; an IEnumerator result runs as a coroutine.</summary>
		internal bool CallMessage(string name, object value = null)
		{
			MethodInfo m = FindMethod(GetType(), name);
			if(m == null) {
				return false;
			}
			IEnumerator routine = Call(m, value) as IEnumerator;
			if(routine != null) {
				StartCoroutine(routine);
			}
			return true;
		}

		/// <summary>Calls the method with the value if it takes one; an exception it throws is reported and gives null.</summary>
		private object Call(MethodInfo m, object value)
		{
			try {
				return m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			} catch(TargetInvocationException e) {
				Host.Report(e.InnerException);
				return null;
			}
		}

		// ---- Invoke ----

		public void Invoke(string methodName, float time) { AddInvoke(methodName, time, 0f, false); }

		public void InvokeRepeating(string methodName, float time, float repeatRate) { AddInvoke(methodName, time, repeatRate, true); }

		private void AddInvoke(string methodName, float time, float repeatRate, bool repeating)
		{
			if(FindMethod(GetType(), methodName) == null) {
				Debug.LogError("Trying to Invoke method: " + GetType().Name + "." + methodName + " couldn't be called.");
				return;
			}
			invokes.Add(new PendingInvoke { method = methodName, due = Time.time + time, repeatRate = repeatRate, repeating = repeating });
		}

		public void CancelInvoke() { invokes.Clear(); }

		public void CancelInvoke(string methodName) { invokes.RemoveAll(i => i.method == methodName); }

		internal void RunInvokes()
		{
			foreach(PendingInvoke pending in invokes.ToArray()) {
				if(destroyed) {
					return;
				}
				if(pending.due > Time.time || !invokes.Contains(pending)) {
					continue;
				}
				if(pending.repeating) {
					pending.due += pending.repeatRate > 0f ? pending.repeatRate : Time.deltaTime;
				} else {
					invokes.Remove(pending);
				}
				CallMessage(pending.method);
			}
		}

		// ---- Coroutines ----

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo m = FindMethod(GetType(), methodName);
			if(m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) {
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator routine = (IEnumerator)Call(m, null);
			return routine == null ? null : Begin(routine, methodName);
		}

		private Coroutine Begin(IEnumerator routine, string methodName)
		{
			if(routine == null) {
				throw new NullReferenceException("routine is null");
			}
			if(!go.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(routine, methodName);
			coroutines.Add(c);
			c.Step();
			return c;
		}

		public void StopCoroutine(string methodName) { coroutines.RemoveAll(c => c.Stop(c.methodName == methodName)); }

		public void StopAllCoroutines() { coroutines.RemoveAll(c => c.Stop(true)); }

		internal void RunCoroutines()
		{
			foreach(Coroutine c in coroutines.ToArray()) {
				if(destroyed || !go.activeInHierarchy) {
					return;
				}
				if(!c.done && c.Ready()) {
					c.Step();
				}
			}
			coroutines.RemoveAll(c => c.done);
		}
	}
}
