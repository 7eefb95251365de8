// Stand-in for Unity's UnityEngine.Component, Behaviour and MonoBehaviour: lifecycle messages, Invoke, legacy shortcuts.
using System;

namespace UnityEngine {
	public class Component : Object {
		internal GameObject go;
		internal bool awoken, started;

		public GameObject gameObject { get { return go; } internal set { go = value; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool active { get { return go.active; } set { go.active = value; } }

		public Renderer renderer { get { return go.renderer; } }
		public AudioSource audio { get { return go.audio; } }
		public Camera camera { get { return go.camera; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }

		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return go.GetComponent<T>(); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return go.GetComponentsInChildren<T>(includeInactive); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { go.SendMessage(methodName, value, options); }

		// Scene bookkeeping when attached to a scene object.
		internal virtual void Register() { }
		// Per-frame engine work (animation), for components in Engine.ticking.
		internal virtual void Tick(float deltaTime) { }
		// Engine components' own start when their object becomes active (play on awake).
		internal virtual void Activated() { }
		// After Instantiate copied the fields: give the copy its own inner state.
		internal virtual void AfterClone() { }

		// Destroy(component): messages, then removed from its object.
		internal override void DestroyNow() {
			if (destroyed) return;
			if (this is Transform) return;
			if (this is MonoBehaviour b) b.Unwake(go.activeSelf);
			destroyed = true;
			go.components.Remove(this);
		}
	}

	public class Behaviour : Component {
		bool enabledSelf = true;

		// Disabled behaviours get no Update/LateUpdate/FixedUpdate/OnGUI; toggling sends OnEnable/OnDisable.
		public bool enabled {
			get { return enabledSelf; }
			set {
				if (enabledSelf == value) return;
				enabledSelf = value;
				if (this is MonoBehaviour && awoken && !destroyed && go.activeSelf)
					Engine.Call((MonoBehaviour)this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour {
		internal Action[] passCalls;

		internal override void Register() { Engine.behaviours.Add(this); }

		internal void Wake() {
			if (!awoken) {
				awoken = true;
				Engine.Call(this, "Awake");
			}
			if (enabled && !destroyed && go.activeSelf) Engine.Call(this, "OnEnable");
		}

		internal void Unwake(bool wasActive) {
			if (!awoken) return;
			if (wasActive && enabled) Engine.Call(this, "OnDisable");
			Engine.Call(this, "OnDestroy");
		}

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time); }

		public static void print(object message) { Debug.Log(message); }
	}
}
