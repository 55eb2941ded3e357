// Engine stand-in: Host is not the engine's; it is the driver that the host program and the tests
// call in place of the engine's player loop: frames, application pause, prefabs, scene loading and
// a clean reset.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
	public static class Host
	{
		internal static readonly List<GameObject> gameObjects = new List<GameObject>();
		internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		private static readonly List<Object> toDestroy = new List<Object>();
		private static readonly List<Task> inFlight = new List<Task>();
		// While a scene loads, nothing wakes: objects and their fields are set first.
		internal static bool loading;

		/// <summary>Exceptions thrown by the scripts' callbacks; the engine logs them and goes on.</summary>
		public static readonly List<Exception> exceptions = new List<Exception>();

		/// <summary>
		/// One frame of dt seconds: Start for new scripts, Update, then (after the requests in flight
		/// have answered) due Invokes and coroutines, LateUpdate, and the destroys of the frame.
		/// </summary>
		public static void Frame(float dt)
		{
			Time.Advance(dt);
			foreach(MonoBehaviour mb in behaviours.ToArray()) {
				if(!mb.destroyed && !mb.started && mb.isActiveAndEnabled) {
					mb.started = true;
					mb.CallMessage("Start");
				}
			}
			Call("Update");
			WaitForRequests();
			foreach(MonoBehaviour mb in behaviours.ToArray()) {
				if(!mb.destroyed) {
					mb.RunInvokes();
				}
			}
			foreach(MonoBehaviour mb in behaviours.ToArray()) {
				if(!mb.destroyed) {
					mb.RunCoroutines();
				}
			}
			Call("LateUpdate");
			Input.EndFrame();
			// Objects that OnDestroy asks to destroy go at the end of the next frame.
			Object[] due = toDestroy.ToArray();
			toDestroy.Clear();
			foreach(Object obj in due) {
				Object.DestroyNow(obj);
			}
		}

		/// <summary>Frames of dt seconds until the given game time has passed.</summary>
		public static void Run(float seconds, float dt)
		{
			for(float t = 0f; t < seconds - 1E-4f; t += dt) {
				Frame(dt);
			}
		}

		/// <summary>Sends OnApplicationPause(paused) to every active script, as the engine does when the app goes to the background and back.</summary>
		public static void ApplicationPause(bool paused)
		{
			foreach(MonoBehaviour mb in behaviours.ToArray()) {
				if(!mb.destroyed && mb.isActiveAndEnabled) {
					mb.CallMessage("OnApplicationPause", paused);
				}
			}
		}

		/// <summary>A prefab: an object held outside the running scene, for Resources.Load and Instantiate.</summary>
		public static GameObject CreatePrefab(string name)
		{
			GameObject prefab = new GameObject(name, true, null);
			MakeAsset(prefab);
			return prefab;
		}

		/// <summary>
		/// Builds a scene as the engine loads one: everything that build makes, and the fields it sets,
		/// is in place before any script wakes; then each active script gets Awake and OnEnable, and
		/// Start comes before its first Update.
		/// </summary>
		public static void LoadScene(Action build)
		{
			loading = true;
			try {
				build();
			} finally {
				loading = false;
			}
			Activate(gameObjects.ToArray());
		}

		/// <summary>
		/// Fills a script's empty serialized fields (public or [SerializeField]) with blank placeholders, as
		/// a scene would hold them: one of the shared scripts of that type, else the script being filled
		/// further up, else a new child object holding that component (filled the same way), a new child
		/// GameObject, a blank asset, an empty array, list or string.
		/// </summary>
		public static void Fill(Component script, params Component[] shared)
		{
			Fill(script, shared, new List<Component>());
		}

		private static void Fill(Component script, Component[] shared, List<Component> chain)
		{
			chain.Add(script);
			for(Type t = script.GetType(); t.Assembly != typeof(Object).Assembly; t = t.BaseType) {
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if(Object.IsSerialized(f) && f.GetValue(script) == null) {
						f.SetValue(script, Placeholder(f.FieldType, f.Name, script, shared, chain));
					}
				}
			}
			chain.Remove(script);
		}

		private static object Placeholder(Type type, string name, Component owner, Component[] shared, List<Component> chain)
		{
			if(type == typeof(string)) {
				return "";
			}
			if(type.IsArray) {
				return Array.CreateInstance(type.GetElementType(), 0);
			}
			if(type.IsAbstract) {
				return null;
			}
			if(!typeof(Object).IsAssignableFrom(type)) {
				return Activator.CreateInstance(type, true);
			}
			Component found = shared.Concat(chain).FirstOrDefault(c => type.IsInstanceOfType(c));
			if(found != null) {
				return found;
			}
			if(type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type)) {
				Object asset = (Object)Activator.CreateInstance(type, true);
				asset.name = name;
				return asset;
			}
			GameObject go = new GameObject(name);
			go.transform.SetParent(owner.transform, false);
			if(type == typeof(GameObject)) {
				return go;
			}
			if(type == typeof(Transform)) {
				return go.transform;
			}
			Component component = go.AddComponent(type);
			Fill(component, shared, chain);
			return component;
		}

		/// <summary>Destroys every object (their OnDisable/OnDestroy run) and clears the engine's state, as a fresh start.</summary>
		public static void Reset()
		{
			foreach(GameObject go in gameObjects.ToArray()) {
				if(!go.destroyed && go.transform.parent == null) {
					Object.DestroyNow(go);
				}
			}
			gameObjects.Clear();
			behaviours.Clear();
			toDestroy.Clear();
			WaitForRequests();
			exceptions.Clear();
			Time.Reset();
			PlayerPrefs.Reset();
			Application.Reset();
			SystemInfo.Reset();
			TouchScreenKeyboard.Reset();
			Input.Reset();
			Resources.Reset();
			Physics.Reset();
		}

		// ---- For the other parts of the stand-in ----

		/// <summary>A request in flight; frames wait for it before running the coroutines that yield it.</summary>
		internal static void Track(Task request)
		{
			lock(inFlight) {
				inFlight.Add(request);
			}
		}

		private static void WaitForRequests()
		{
			Task[] pending;
			lock(inFlight) {
				pending = inFlight.ToArray();
				inFlight.Clear();
			}
			try {
				Task.WaitAll(pending, TimeSpan.FromSeconds(30));
			} catch(AggregateException) {
			}
		}

		internal static void QueueDestroy(Object obj) { toDestroy.Add(obj); }

		internal static void MakeAsset(GameObject root)
		{
			foreach(GameObject node in root.Subtree()) {
				node.isAsset = true;
				gameObjects.Remove(node);
				foreach(Component c in node.components) {
					behaviours.Remove(c as MonoBehaviour);
				}
			}
		}

		/// <summary>Registers a copied hierarchy's scripts and wakes those that are active.</summary>
		internal static void Wake(GameObject root)
		{
			List<GameObject> nodes = root.Subtree();
			foreach(GameObject node in nodes) {
				foreach(Component c in node.components) {
					if(c is MonoBehaviour) {
						behaviours.Add((MonoBehaviour)c);
					}
				}
			}
			if(!loading) {
				Activate(nodes);
			}
		}

		/// <summary>Awake and OnEnable for the scripts of the objects that are active in the hierarchy.</summary>
		private static void Activate(IEnumerable<GameObject> nodes)
		{
			foreach(GameObject node in nodes) {
				if(node.activeInHierarchy) {
					foreach(Component c in node.components.ToArray()) {
						MonoBehaviour mb = c as MonoBehaviour;
						if(mb != null && !mb.destroyed) {
							mb.Activate();
						}
					}
				}
			}
		}

		/// <summary>Runs a change of activation or parent, then Awake/OnEnable or OnDisable where the objects' active state changed.</summary>
		internal static void ChangeActivation(GameObject root, Action change)
		{
			List<GameObject> nodes = root.Subtree();
			bool[] was = new bool[nodes.Count];
			for(int i = 0; i < nodes.Count; i++) {
				was[i] = nodes[i].activeInHierarchy;
			}
			change();
			for(int i = 0; i < nodes.Count && !loading; i++) {
				bool now = nodes[i].activeInHierarchy;
				if(now == was[i]) {
					continue;
				}
				foreach(Component c in nodes[i].components.ToArray()) {
					MonoBehaviour mb = c as MonoBehaviour;
					if(mb == null || mb.destroyed) {
						continue;
					}
					if(now) {
						mb.Activate();
					} else {
						mb.Deactivate();
					}
				}
			}
		}

		private static void Call(string message)
		{
			foreach(MonoBehaviour mb in behaviours.ToArray()) {
				if(!mb.destroyed && mb.started && mb.isActiveAndEnabled) {
					mb.CallMessage(message);
				}
			}
		}

		internal static void Report(Exception e)
		{
			exceptions.Add(e);
			Console.Error.WriteLine(e);
		}
	}
}
