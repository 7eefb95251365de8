// Stand-in for Unity's Application, Resources, TextAsset, PlayerPrefs, SystemInfo and Debug.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine {
	public static class Application {
		public static string loadedLevelName { get; internal set; } = "";
		public static int targetFrameRate = -1;
		public static bool isPlaying { get { return true; } }
		// The game runs as on a device.
		public static bool isEditor { get { return false; } }

		// The level loads at the end of the frame.
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		/// <summary>
		/// Only records the URL in Engine.Output, unlike Unity, which opens it in the system's
		/// handler.
		/// </summary>
		public static void OpenURL(string url) { Engine.Output.Add("OpenURL " + url); }

		/// <summary>
		/// Only records "Quit" in Engine.Output and the program keeps running, unlike Unity's
		/// player, which quits.
		/// </summary>
		public static void Quit() { Engine.Output.Add("Quit"); }
	}

	public class TextAsset : Object {
		string content;
		internal TextAsset(string text) { content = text; }
		public string text { get { return content; } }
	}

	public static class Resources {
		internal static Dictionary<string, string> files;

		// A registered prefab, else a file under Resources/ by path without extension; loaded once.
		public static Object Load(string path) {
			if (Engine.loaded.TryGetValue(path, out Object cached) && cached) return cached;
			Object asset = Engine.LoadPrefab(path) ?? LoadFile(path);
			if (asset != null) Engine.loaded[path] = asset;
			return asset;
		}

		static Object LoadFile(string path) {
			if (files == null) {
				files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
				string dir = Path.Combine(AppContext.BaseDirectory, "Resources");
				if (Directory.Exists(dir))
					foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories)) {
						string rel = Path.GetRelativePath(dir, file).Replace('\\', '/');
						string key = rel.Substring(0, rel.Length - Path.GetExtension(rel).Length);
						if (!files.ContainsKey(key)) files[key] = file;
					}
			}
			if (!files.TryGetValue(path, out string found)) return null;
			Object asset;
			Engine.prefabBuilds++;
			try {
				string name = Path.GetFileNameWithoutExtension(found);
				switch (Path.GetExtension(found).ToLowerInvariant()) {
					case ".txt": asset = new TextAsset(File.ReadAllText(found)); break;
					// Audio files are not read, so every clip gets a fixed length of 1 second,
					// unlike Unity, which takes the length from the audio.
					case ".wav": case ".ogg": case ".mp3": asset = new AudioClip { length = 1f }; break;
					case ".mat": asset = new Material((Shader)null); break;
					case ".png": asset = LoadPng(found); break;
					default: return null;
				}
				asset.name = name;
			}
			finally { Engine.prefabBuilds--; }
			return asset;
		}

		// A texture with the size written in the PNG header (1x1 if there is none).
		static Texture2D LoadPng(string file) {
			byte[] b = File.ReadAllBytes(file);
			if (b.Length < 24) return new Texture2D(1, 1);
			// Only width and height are read from the header, and no pixel data is loaded, unlike
			// a Unity texture.
			return new Texture2D(b[16] << 24 | b[17] << 16 | b[18] << 8 | b[19], b[20] << 24 | b[21] << 16 | b[22] << 8 | b[23]);
		}
	}

	// Kept in the file Engine.PrefsPath; every change is written through.
	public static class PlayerPrefs {
		static Dictionary<string, object> values;

		static Dictionary<string, object> Values { get { if (values == null) Load(); return values; } }

		internal static void Load() {
			values = new Dictionary<string, object>();
			if (!File.Exists(Engine.PrefsPath)) return;
			foreach (string line in File.ReadAllLines(Engine.PrefsPath)) {
				string[] p = line.Split('\t');
				if (p.Length != 3) continue;
				string key = Unescape(p[1]);
				switch (p[0]) {
					case "i": values[key] = int.Parse(p[2], CultureInfo.InvariantCulture); break;
					case "f": values[key] = float.Parse(p[2], CultureInfo.InvariantCulture); break;
					default: values[key] = Unescape(p[2]); break;
				}
			}
		}

		public static void Save() {
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, object> pair in Values) {
				string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
				string value = pair.Value is string s ? Escape(s) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
				sb.Append(kind).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(value).Append('\n');
			}
			File.WriteAllText(Engine.PrefsPath, sb.ToString());
		}

		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		static string Unescape(string s) {
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++) {
				if (s[i] == '\\' && i + 1 < s.Length) { i++; sb.Append(s[i] == 't' ? '\t' : s[i] == 'n' ? '\n' : s[i]); }
				else sb.Append(s[i]);
			}
			return sb.ToString();
		}

		static void Set(string key, object value) { Values[key] = value; Save(); }

		public static void SetInt(string key, int value) { Set(key, value); }

		public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }

		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }
	}

	public static class SystemInfo {
		/// <summary>
		/// A fixed string whatever the machine, unlike Unity, which reports the device's graphics
		/// API.
		/// </summary>
		public static string graphicsDeviceVersion { get { return "OpenGL ES 2.0"; } }
	}

	// Log lines go to Engine.Output; drawing calls do nothing.
	public static class Debug {
		public static void Log(object message) { Engine.Output.Add(message == null ? "Null" : message.ToString()); }
		public static void DrawLine(Vector3 start, Vector3 end) { }
	}
}
