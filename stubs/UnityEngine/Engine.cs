// Stand-in for the Unity player loop (not part of Unity's API): the host registers scenes and prefabs and runs frames.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public static class Engine {
		public static List<string> Output = new List<string>();
		public static string PrefsPath = "PlayerPrefs.prefs";

		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<string, Func<GameObject>> prefabs = new Dictionary<string, Func<GameObject>>(StringComparer.OrdinalIgnoreCase);
		internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

		// Scene state, in creation order.
		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static HashSet<Object> others = new HashSet<Object>(ReferenceEqualityComparer.Instance);
		internal static List<Object> assets = new List<Object>();
		internal static List<Object> toDestroy = new List<Object>();
		internal static List<Component> ticking = new List<Component>();
		internal static string pendingLevel;

		// Builds: while building, new objects get no messages (scene) or become assets (prefab).
		internal static int sceneBuilds, prefabBuilds;
		internal static List<GameObject> deferred = new List<GameObject>();
		internal static bool BuildingAsset { get { return prefabBuilds > 0; } }

		class Invocation { public MonoBehaviour target; public string method; public float time; }
		static List<Invocation> invokes = new List<Invocation>();
		static float fixedAccumulator;

		public static void Reset() {
			foreach (GameObject go in gameObjects) go.MarkDestroyed();
			foreach (Object o in others) o.destroyed = true;
			foreach (Object o in assets) { o.destroyed = true; if (o is GameObject g) g.MarkDestroyed(); }
			gameObjects.Clear(); behaviours.Clear(); others.Clear(); assets.Clear(); toDestroy.Clear();
			ticking.Clear(); deferred.Clear(); invokes.Clear(); loaded.Clear(); Camera.all.Clear();
			sceneBuilds = prefabBuilds = 0;
			pendingLevel = null;
			fixedAccumulator = 0;
			Output.Clear();
			Application.loadedLevelName = "";
			Time.Reset();
			Physics.Reset();
			Input.Reset();
			GUILayout.clicks.Clear();
			GUILayout.shown.Clear();
			Resources.files = null;
			PlayerPrefs.Load();
		}

		public static void RegisterScene(string name, Action build) { scenes[name] = build; }

		public static void RegisterPrefab(string path, Func<GameObject> build) { prefabs[path] = build; }

		public static void LoadLevel(string name) {
			if (!scenes.TryGetValue(name, out Action build))
				throw new ArgumentException("Scene not registered: " + name);
			foreach (GameObject go in gameObjects.ToArray())
				if (!go.destroyed && !go.dontDestroyOnLoad && ReferenceEquals(go.transform.parent, null))
					go.DestroyNow();
			Compact();
			Application.loadedLevelName = name;
			sceneBuilds++;
			try { build(); }
			finally { sceneBuilds--; }
			if (sceneBuilds == 0) AwakeDeferred();
		}

		// Builds a registered prefab once as an asset; null if none is registered.
		internal static GameObject LoadPrefab(string path) {
			if (!prefabs.TryGetValue(path, out Func<GameObject> build)) return null;
			prefabBuilds++;
			try { return build(); }
			finally { prefabBuilds--; }
		}

		public static void Frame(float deltaTime) {
			Input.BeginFrame();
			Time.Advance(deltaTime);
			RunStarts();
			fixedAccumulator += Time.deltaTime;
			float frameDelta = Time.deltaTime, frameTime = Time.time;
			while (fixedAccumulator >= Time.fixedDeltaTime - 1e-6f) {
				fixedAccumulator -= Time.fixedDeltaTime;
				Time.fixedTime += Time.fixedDeltaTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Time.time = Time.fixedTime;
				Pass("FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
			}
			Time.deltaTime = frameDelta;
			Time.time = frameTime;
			RunStarts();
			Pass("Update");
			RunInvokes();
			foreach (Component c in ticking.ToArray()) if (!c.destroyed) c.Tick(Time.deltaTime);
			Pass("LateUpdate");
			GUILayout.shown.Clear();
			// OnGUI runs once per frame here, while Unity calls it once per GUI event, at least
			// for layout and repaint and again for each input event.
			Pass("OnGUI");
			DestroyPending();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				if (scenes.ContainsKey(level)) LoadLevel(level);
				else Output.Add("Level '" + level + "' couldn't be loaded because it is not registered.");
			}
			Compact();
			Input.EndFrame();
		}

		// As the scene view when it draws: OnDrawGizmos to every active object's enabled behaviours; Gizmos.drawn holds the result.
		public static void DrawGizmos() {
			Gizmos.drawn.Clear();
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.awoken && !b.destroyed && b.enabled && b.gameObject.active) Call(b, "OnDrawGizmos");
		}

		static void RunStarts() {
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (!b.started && b.awoken && !b.destroyed && b.enabled && b.gameObject.active) {
					b.started = true;
					Call(b, "Start");
				}
		}

		// The per-frame messages, bound once per behaviour as delegates.
		static readonly string[] passes = { "FixedUpdate", "Update", "LateUpdate", "OnGUI" };

		static void Pass(string message) {
			int index = Array.IndexOf(passes, message);
			foreach (MonoBehaviour b in behaviours.ToArray()) {
				if (b.passCalls == null) b.passCalls = Array.ConvertAll(passes, p => Bind(b, p));
				Action call = b.passCalls[index];
				if (call == null || !b.started || b.destroyed || !b.enabled || !b.gameObject.active) continue;
				try { call(); }
				catch (Exception e) { LogException(e); }
			}
		}

		static Action Bind(MonoBehaviour b, string name) {
			MethodInfo m = FindMethod(b.GetType(), name, false);
			if (m == null) return null;
			if (m.GetParameters().Length == 0 && m.ReturnType == typeof(void)) return (Action)Delegate.CreateDelegate(typeof(Action), b, m);
			return () => Call(b, name);
		}

		static void RunInvokes() {
			foreach (Invocation inv in invokes.ToArray()) {
				if (inv.time > Time.time || !invokes.Remove(inv)) continue;
				if (inv.target.destroyed) continue;
				if (!Call(inv.target, inv.method))
					Output.Add("Trying to Invoke method: " + inv.target.GetType().Name + "." + inv.method + " couldn't be called.");
			}
		}

		internal static void AddInvoke(MonoBehaviour target, string method, float delay) {
			invokes.Add(new Invocation { target = target, method = method, time = Time.time + delay });
		}

		internal static void DestroyPending() {
			while (toDestroy.Count > 0) {
				Object[] list = toDestroy.ToArray();
				toDestroy.Clear();
				foreach (Object o in list) o.DestroyNow();
			}
		}

		static void Compact() {
			gameObjects.RemoveAll(g => g.destroyed);
			behaviours.RemoveAll(b => b.destroyed);
			ticking.RemoveAll(c => c.destroyed);
			Camera.all.RemoveAll(c => c.destroyed);
			invokes.RemoveAll(i => i.target.destroyed);
		}

		// Awake then OnEnable for each object made during a scene build, in creation order.
		static void AwakeDeferred() {
			GameObject[] list = deferred.ToArray();
			deferred.Clear();
			foreach (GameObject go in list)
				if (!go.destroyed && go.active) go.Activate();
		}

		// Message lookup: the most derived declaration of a method by name, public or private.
		// With overloads, the one taking the argument (if one is passed) or none is preferred.
		static readonly Dictionary<(Type, string, bool), MethodInfo> methods = new Dictionary<(Type, string, bool), MethodInfo>();

		internal static MethodInfo FindMethod(Type type, string name, bool withArg) {
			if (methods.TryGetValue((type, name, withArg), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					int n = m.GetParameters().Length;
					if (m.Name != name || n > 1) continue;
					if (found == null || n == (withArg ? 1 : 0)) found = m;
				}
			methods[(type, name, withArg)] = found;
			return found;
		}

		// Calls a message on a behaviour; false if it has no such method. Exceptions are logged, as Unity does.
		internal static bool Call(MonoBehaviour target, string name, object arg = null) {
			MethodInfo m = FindMethod(target.GetType(), name, arg != null);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = ps.Length == 0 ? null : new object[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { LogException(e.InnerException); }
			catch (ArgumentException e) { LogException(e); }
			return true;
		}

		// As Unity's console: the exception and the script frames of its stack.
		static void LogException(Exception e) {
			string trace = string.Join("\n", Array.FindAll((e.StackTrace ?? "").Split('\n'), l => !l.Contains(" System.Reflection.")));
			Output.Add(e.GetType().Name + ": " + e.Message + "\n" + trace.TrimEnd());
		}
	}
}
