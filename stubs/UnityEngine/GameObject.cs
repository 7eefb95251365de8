// Stand-in for Unity's UnityEngine.GameObject (3.x): components, active flag, tag, layer, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		Transform cachedTransform;

		public string tag = "Untagged";
		public int layer;
		public bool isStatic;

		public GameObject(string name) : this(name, true) { }

		public GameObject(string name, params Type[] components) : this(name, true) {
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool register) {
			this.name = name;
			if (Engine.BuildingAsset) { isAsset = true; Engine.assets.Add(this); }
			else {
				Engine.gameObjects.Add(this);
				if (Engine.sceneBuilds > 0 && register) Engine.deferred.Add(this);
			}
			Attach(new Transform());
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }

		// Unity 3.x: the object's own flag; toggling sends OnEnable/OnDisable (and a first Awake).
		public bool active {
			get { return activeSelf; }
			set {
				if (activeSelf == value) return;
				activeSelf = value;
				if (destroyed || isAsset || (Engine.sceneBuilds > 0 && Engine.deferred.Contains(this))) return;
				if (value) Activate();
				else
					foreach (Component c in components.ToArray())
						if (c is MonoBehaviour b && b.awoken && b.enabled && !b.destroyed) Engine.Call(b, "OnDisable");
			}
		}

		public void SetActiveRecursively(bool state) {
			active = state;
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SetActiveRecursively(state);
		}

		// Awake (first time) then OnEnable for each behaviour, as the object becomes active.
		internal void Activate() {
			foreach (Component c in components.ToArray()) {
				if (!activeSelf || destroyed) return;
				if (c is MonoBehaviour b) { if (!b.destroyed) b.Wake(); }
				else if (!c.destroyed) c.Activated();
			}
		}

		// Adds a component without messages (used by building and cloning).
		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
			if (c is Transform t) cachedTransform = t;
			if (!isAsset) c.Register();
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Attach(c);
			if (!isAsset && Engine.sceneBuilds == 0 && activeSelf) { if (c is MonoBehaviour b) b.Wake(); else c.Activated(); }
			return c;
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(string className) { return AddComponent(FindType(className)); }

		static readonly Dictionary<string, Type> typesByName = new Dictionary<string, Type>();

		// Resolves a component class name: UnityEngine first, then every loaded assembly.
		internal static Type FindType(string className) {
			if (typesByName.TryGetValue(className, out Type found)) return found;
			found = typeof(GameObject).Assembly.GetType("UnityEngine." + className);
			if (found == null)
				foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies()) {
					found = a.GetType(className);
					if (found != null && typeof(Component).IsAssignableFrom(found)) break;
					found = null;
				}
			if (found == null) throw new ArgumentException("No component class named " + className);
			return typesByName[className] = found;
		}

		public Component GetComponent(Type type) {
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		// Active objects only, as Unity: this object first, then its children depth first.
		public Component GetComponentInChildren(Type type) {
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>() where T : Component { return (T)GetComponentInChildren(typeof(T)); }

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) {
			List<Component> found = new List<Component>();
			Collect(type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component {
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)c);
		}

		void Collect(Type type, bool includeInactive, List<Component> found) {
			if (activeSelf || includeInactive)
				foreach (Component c in components)
					if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
			foreach (Transform child in transform.children)
				if (!child.destroyed) child.gameObject.Collect(type, includeInactive, found);
		}

		// Legacy shortcuts.
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		// Calls the method on every MonoBehaviour of this object that has it; inactive objects get no messages.
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			if (!activeSelf) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour b && !b.destroyed && Engine.Call(b, methodName, value)) received = true;
			// Unity reports a missing receiver as a logged error; here the notice is only added to
			// Engine.Output, and nothing is thrown.
			if (!received && options == SendMessageOptions.RequireReceiver)
				Engine.Output.Add("SendMessage " + methodName + " has no receiver!");
		}

		// The first active scene object with this name, or a path from a root ("a/b").
		public static GameObject Find(string name) {
			string[] path = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.gameObjects) {
				if (go.destroyed || !go.activeSelf || go.name != path[path.Length - 1]) continue;
				Transform t = go.transform;
				int i = path.Length - 2;
				for (; i >= 0 && !ReferenceEquals(t.parent, null) && t.parent.name == path[i]; i--) t = t.parent;
				if (i < 0 && (!name.StartsWith("/") || ReferenceEquals(t.parent, null))) return go;
			}
			return null;
		}

		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour b && !b.destroyed) b.Unwake(activeSelf);
			foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
			if (!ReferenceEquals(transform.parent, null)) transform.SetParentRaw(null);
			MarkDestroyed();
		}

		internal void MarkDestroyed() {
			destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			foreach (Transform child in transform.children) child.gameObject.MarkDestroyed();
		}
	}
}
