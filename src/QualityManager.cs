using UnityEngine;
using EventExtensions;

// The graphics quality the player chose in the settings; scripts that look different per level
// listen to QualityChangedEvent.
public static class QualityManager
{
	public enum Level {
		Low,
		Med,
		High
	}

	public static event EventDelegate QualityChangedEvent;

	private const string prefsKey = "Quality";

	public static Level currentLevel { get; private set; } = Level.Med;

	public static void Load() {
		currentLevel = (Level)PlayerPrefs.GetInt(prefsKey, (int)Level.Med);
	}

	public static void SetQuality(Level level) {
		currentLevel = level;
		PlayerPrefs.SetInt(prefsKey, (int)level);
		PlayerPrefs.Save();
		QualityChangedEvent.Fire();
	}
}
