// Stand-in for Unity's UnityEngine.Camera: an orthographic view over the whole screen, Camera.main by tag.
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		internal static List<Camera> all = new List<Camera>();

		public bool orthographic = true;
		public float orthographicSize = 5f;

		internal override void Register() { all.Add(this); }

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (Camera c in all)
					if (!c.destroyed && c.enabled && c.gameObject.active && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public float aspect { get { return (float)Screen.width / Screen.height; } }

		// Viewport (0..1, z = distance in front) to world, for the orthographic view.
		public Vector3 ViewportToWorldPoint(Vector3 v) {
			float h = orthographicSize, w = h * aspect;
			return transform.position + transform.rotation * new Vector3((v.x * 2f - 1f) * w, (v.y * 2f - 1f) * h, v.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 s) {
			return ViewportToWorldPoint(new Vector3(s.x / Screen.width, s.y / Screen.height, s.z));
		}
	}
}
