// Stand-in for Unity's UnityEngine.Object: null once destroyed, Destroy at the end of the frame, Instantiate, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		string objectName = "";
		internal bool destroyed;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;

		public Object() {
			if (this is GameObject || this is Component) return;
			if (Engine.BuildingAsset) { isAsset = true; Engine.assets.Add(this); }
			else Engine.others.Add(this);
		}

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Unity guarantees each instance ID is unique; this stub uses the runtime's identity hash
		/// code, which two live objects can share, so equal IDs do not prove the same object.
		/// </summary>
		public int GetInstanceID() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		// Unity's null check: a destroyed object equals null.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			if (ReferenceEquals(a, null) || ReferenceEquals(b, null)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object other) { return other is Object o ? this == o : other == null && destroyed; }

		public override int GetHashCode() { return GetInstanceID(); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		// Destroy: at the end of the frame.
		public static void Destroy(Object obj) {
			if (IsNull(obj) || Engine.toDestroy.Contains(obj)) return;
			Engine.toDestroy.Add(obj);
		}

		public static void DestroyImmediate(Object obj) {
			if (!IsNull(obj)) obj.DestroyNow();
		}

		internal virtual void DestroyNow() {
			destroyed = true;
			Engine.others.Remove(this);
		}

		public static void DontDestroyOnLoad(Object target) {
			if (target is Component c) target = c.gameObject;
			if (target is GameObject go) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type) {
			Object[] all = FindObjectsOfType(type);
			return all.Length > 0 ? all[0] : null;
		}

		// Scene objects only; components and game objects only on active game objects.
		public static Object[] FindObjectsOfType(Type type) {
			List<Object> found = new List<Object>();
			if (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)) {
				foreach (GameObject go in Engine.gameObjects) {
					if (go.destroyed || !go.active) continue;
					if (type == typeof(GameObject)) { found.Add(go); continue; }
					foreach (Component c in go.components)
						if (!c.destroyed && type.IsInstanceOfType(c)) found.Add(c);
				}
			} else {
				foreach (Object o in Engine.others)
					if (!o.destroyed && type.IsInstanceOfType(o)) found.Add(o);
			}
			return found.ToArray();
		}

		public static Object Instantiate(Object original) {
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return Clone(go, null);
			if (original is Component c) return Clone(c.gameObject, c);
			Object copy = original.CloneAsset();
			copy.name = original.name + "(Clone)";
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			Object copy;
			if (original is GameObject go) copy = Clone(go, null, true, position, rotation);
			else if (original is Component c) copy = Clone(c.gameObject, c, true, position, rotation);
			else copy = Instantiate(original);
			return copy;
		}

		// Copies a plain object (mesh, material...); collections are copied, not shared.
		internal virtual Object CloneAsset() {
			Object copy = (Object)MemberwiseClone();
			copy.destroyed = false;
			copy.isAsset = Engine.BuildingAsset;
			if (copy.isAsset) Engine.assets.Add(copy); else Engine.others.Add(copy);
			return copy;
		}

		// Deep copy of a hierarchy: new objects and components, fields copied, references into it remapped.
		static Object Clone(GameObject original, Component wanted, bool place = false, Vector3 position = default, Quaternion rotation = default) {
			Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			List<GameObject> made = new List<GameObject>();
			GameObject root = CopyObjects(original, null, map, made);
			root.name = original.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map)
				if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
			if (place) {
				root.transform.position = position;
				root.transform.rotation = rotation;
			}
			if (Engine.sceneBuilds > 0 && !Engine.BuildingAsset) Engine.deferred.AddRange(made);
			else if (!Engine.BuildingAsset)
				foreach (GameObject go in made)
					if (!go.destroyed && go.active) go.Activate();
			return wanted == null ? root : (Object)map[wanted];
		}

		static GameObject CopyObjects(GameObject src, Transform parent, Dictionary<object, object> map, List<GameObject> made) {
			GameObject go = new GameObject(src.name, false);
			go.tag = src.tag;
			go.layer = src.layer;
			go.isStatic = src.isStatic;
			go.activeSelf = src.activeSelf;
			made.Add(go);
			map[src] = go;
			Transform st = src.transform, t = go.transform;
			map[st] = t;
			t.SetParentRaw(parent);
			t.localPosition = st.localPosition;
			t.localRotation = st.localRotation;
			t.localScale = st.localScale;
			foreach (Component c in src.components) {
				if (c is Transform || c.destroyed) continue;
				Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
				go.Attach(copy);
				map[c] = copy;
			}
			foreach (Transform child in st.children.ToArray())
				if (!child.destroyed) CopyObjects(child.gameObject, t, map, made);
			return go;
		}

		static void CopyFields(Component src, Component dst, Dictionary<object, object> map) {
			// Unlike Unity, whose Instantiate copies only serialized fields and leaves the others
			// at their defaults, this copies every instance field, public or private, of each
			// class from the component's own type up to Component, skipping only delegate fields.
			for (Type t = src.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			dst.AfterClone();
		}

		static object Remap(object value, Dictionary<object, object> map) {
			switch (value) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out object copy) ? copy : o;
				case Array a:
					Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) na.SetValue(Remap(a.GetValue(i), map), i);
					return na;
				case IList list when list.GetType().IsGenericType && list.GetType().GetGenericTypeDefinition() == typeof(List<>):
					IList nl = (IList)Activator.CreateInstance(list.GetType());
					foreach (object item in list) nl.Add(Remap(item, map));
					return nl;
				default: return value;
			}
		}
	}
}
