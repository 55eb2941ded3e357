using UnityEngine;

// Prefs for the values that matter to the server (user, runs, survey). They are kept in
// PlayerPrefs as they are; PlayerPrefs.Save writes them out with the rest.
public static class SecurePrefs
{
	public static string GetString(string key) {
		return PlayerPrefs.GetString(key, string.Empty);
	}

	public static string GetString(string key, string defaultValue) {
		return PlayerPrefs.GetString(key, defaultValue);
	}

	public static void SetString(string key, string value) {
		PlayerPrefs.SetString(key, value);
	}

	public static void DeleteKey(string key) {
		PlayerPrefs.DeleteKey(key);
	}
}
