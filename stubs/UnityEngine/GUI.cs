// Stand-in for Unity's immediate-mode GUI, GUITexture and Gizmos: nothing is drawn; GUILayout.Button answers the host's clicks, Gizmos keeps what it was asked to draw.
using System.Collections.Generic;

namespace UnityEngine {
	public static class GUI {
		public static Color color = Color.white;
	}

	public static class GUILayout {
		internal static List<string> clicks = new List<string>();
		// Labels and boxes drawn this frame, newest last (for the host to read).
		public static List<string> shown = new List<string>();

		// Host side: the next Button with this text returns true once.
		public static void Click(string text) { clicks.Add(text); }

		public static bool Button(string text) {
			shown.Add(text);
			return clicks.Remove(text);
		}

		public static void Label(string text) { shown.Add(text); }
		public static void Box(string text) { shown.Add(text); }
	}

	public class GUITexture : Behaviour {
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
	}

	public static class Gizmos {
		public static Color color = Color.white;
		// What was asked to be drawn, e.g. "sphere (0, 200, 0) r 160"; Engine.DrawGizmos clears it.
		public static List<string> drawn = new List<string>();
		public static void DrawLine(Vector3 from, Vector3 to) { drawn.Add("line " + from + " " + to); }
		public static void DrawWireSphere(Vector3 center, float radius) { drawn.Add("sphere " + center + " r " + radius); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { drawn.Add("cube " + center + " " + size); }
	}
}
