// Stand-in for Prime31's P31Prefs: key-value store of the level results, which the plugin keeps in iCloud
// and on the device. Here there is no cloud, so it is the device store, UnityEngine.PlayerPrefs.
using UnityEngine;

public static class P31Prefs {
	public static bool HasKey(string key) {
		return PlayerPrefs.HasKey(key);
	}

	public static int GetInt(string key) {
		return PlayerPrefs.GetInt(key);
	}

	public static void SetInt(string key, int value) {
		PlayerPrefs.SetInt(key, value);
	}
}
