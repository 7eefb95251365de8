// Stand-in for Unity's Time, Input (+Touch, KeyCode, DeviceOrientation) and Screen; the host sets their state.
using System.Collections.Generic;

namespace UnityEngine {
	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		internal static float fixedTime;
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;

		internal static void Reset() {
			deltaTime = time = fixedTime = realtimeSinceStartup = 0f;
			frameCount = 0;
			timeScale = 1f;
			fixedDeltaTime = 0.02f;
		}

		internal static void Advance(float dt) {
			deltaTime = dt * timeScale;
			time += deltaTime;
			realtimeSinceStartup += dt;
			frameCount++;
		}
	}

	public static class Input {
		static Vector3 mouse;
		static readonly Dictionary<string, bool> buttons = new Dictionary<string, bool>(), lastButtons = new Dictionary<string, bool>();
		static readonly HashSet<string> buttonsUp = new HashSet<string>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();

		public static List<Touch> touches = new List<Touch>();
		public static Vector3 acceleration = Vector3.zero;
		public static DeviceOrientation deviceOrientation = DeviceOrientation.Unknown;

		// Host side.
		public static void SetMousePosition(Vector3 screen) { mouse = screen; }
		public static void SetButton(string name, bool down) { buttons[name] = down; }
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetKey(KeyCode key, bool down) { if (down) keys.Add(key); else keys.Remove(key); }

		// Game side.
		public static Vector3 mousePosition { get { return mouse; } }
		public static int touchCount { get { return touches.Count; } }

		/// <summary>
		/// Unity throws for an axis or button name that is not set up in its Input Manager. Here an
		/// axis the host has not set since the last EndFrame falls back to the button of that name
		/// (1 or 0), and an unknown name gives 0 or false.
		/// </summary>
		public static float GetAxis(string name) {
			if (axes.TryGetValue(name, out float v)) return v;
			return GetButton(name) ? 1f : 0f;
		}

		public static bool GetButton(string name) { return buttons.TryGetValue(name, out bool down) && down; }
		public static bool GetButtonUp(string name) { return buttonsUp.Contains(name); }
		public static bool GetKey(KeyCode key) { return keys.Contains(key); }

		// Edges: what changed since the last frame.
		internal static void BeginFrame() {
			buttonsUp.Clear();
			foreach (KeyValuePair<string, bool> b in buttons) {
				bool was = lastButtons.TryGetValue(b.Key, out bool w) && w;
				if (!b.Value && was) buttonsUp.Add(b.Key);
			}
			lastButtons.Clear();
			foreach (KeyValuePair<string, bool> b in buttons) lastButtons[b.Key] = b.Value;
		}

		internal static void EndFrame() { axes.Clear(); }

		internal static void Reset() {
			mouse = Vector3.zero;
			buttons.Clear(); lastButtons.Clear(); buttonsUp.Clear(); axes.Clear();
			keys.Clear();
			touches = new List<Touch>();
			acceleration = Vector3.zero;
			deviceOrientation = DeviceOrientation.Unknown;
		}
	}

	public struct Touch {
		public Vector2 position { get; set; }
	}

	public enum DeviceOrientation { Unknown, LandscapeLeft = 3, LandscapeRight = 4 }

	public enum KeyCode { Escape = 27 }

	public static class Screen {
		public static int width = 1024;
		public static int height = 768;
		public static ScreenOrientation orientation = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
	}

	public enum ScreenOrientation { LandscapeLeft = 3, LandscapeRight = 4 }
}
