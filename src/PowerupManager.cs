/*
 * Keeps the player's counts of extra lives and run boosts, and the levels of four pickups, as
 * static ints, each mirrored in PlayerPrefs under its own key. Reads come only from the in-memory
 * fields. Every property setter goes through Set, which stores the field, writes the PlayerPrefs
 * entry and saves at once. Load fills the fields from PlayerPrefs and has to run before the
 * getters show saved data, because until then they return 0. Reset zeroes everything through the
 * setters, so the zeros are saved too.
 */
using UnityEngine;

// What the player owns of the powerups: extra lives, the run boosts used up at the start of a run,
// and the upgrade levels (0 to 6) of the pickups. Every change is saved at once.
public static class PowerupManager
{
	/// <summary>
	/// Each key names one PlayerPrefs entry. Renaming a key leaves the value saved under the old
	/// name unread, so Load would then give 0 for it.
	/// </summary>
	private const string extraLivesPrefsKey = "PowerupExtraLives";
	private const string doublePointBoostsPrefsKey = "PowerupDoublePoints";
	private const string levelBoostsPrefsKey = "PowerupLevelBoosts";
	private const string megaHeadStartBoostsPrefsKey = "PowerupMegaHeadStart";
	private const string morePowerupsBoostsPrefsKey = "PowerupMorePowerups";
	private const string ultraMagnetBoostsPrefsKey = "PowerupUltraMagnet";
	private const string turboLevelPrefsKey = "PowerupTurboLevel";
	private const string doubleCoinsLevelPrefsKey = "PowerupDoubleCoinsLevel";
	private const string magnetLevelPrefsKey = "PowerupMagnetLevel";
	private const string extraTimeLevelPrefsKey = "PowerupExtraTimeLevel";

	/// <summary>
	/// In-memory copies of the saved values. They stay 0 until Load runs, and the getters return
	/// these without reading PlayerPrefs.
	/// </summary>
	private static int extraLives;
	private static int doublePointBoosts;
	private static int levelBoosts;
	private static int megaHeadStartBoosts;
	private static int morePowerupsBoosts;
	private static int ultraMagnetBoosts;
	private static int turboLevel;
	private static int doubleCoinsLevel;
	private static int magnetLevel;
	private static int extraTimeLevel;

	// Spent on continuing a lost run
	public static int ExtraLives {
		get { return extraLives; }
		set { Set(ref extraLives, value, extraLivesPrefsKey); }
	}

	public static int DoublePointBoosts {
		get { return doublePointBoosts; }
		set { Set(ref doublePointBoosts, value, doublePointBoostsPrefsKey); }
	}

	public static int LevelBoosts {
		get { return levelBoosts; }
		set { Set(ref levelBoosts, value, levelBoostsPrefsKey); }
	}

	public static int MegaHeadStartBoosts {
		get { return megaHeadStartBoosts; }
		set { Set(ref megaHeadStartBoosts, value, megaHeadStartBoostsPrefsKey); }
	}

	public static int MorePowerupsBoosts {
		get { return morePowerupsBoosts; }
		set { Set(ref morePowerupsBoosts, value, morePowerupsBoostsPrefsKey); }
	}

	public static int UltraMagnetBoosts {
		get { return ultraMagnetBoosts; }
		set { Set(ref ultraMagnetBoosts, value, ultraMagnetBoostsPrefsKey); }
	}

	public static int TurboLevel {
		get { return turboLevel; }
		set { Set(ref turboLevel, value, turboLevelPrefsKey); }
	}

	public static int DoubleCoinsLevel {
		get { return doubleCoinsLevel; }
		set { Set(ref doubleCoinsLevel, value, doubleCoinsLevelPrefsKey); }
	}

	public static int MagnetLevel {
		get { return magnetLevel; }
		set { Set(ref magnetLevel, value, magnetLevelPrefsKey); }
	}

	public static int ExtraTimeLevel {
		get { return extraTimeLevel; }
		set { Set(ref extraTimeLevel, value, extraTimeLevelPrefsKey); }
	}

	/// <summary>
	/// Reads each key into its field, using 0 for a key that was never saved. It writes nothing, so
	/// calling it again only rereads what the setters already stored.
	/// </summary>
	public static void Load() {
		extraLives = PlayerPrefs.GetInt(extraLivesPrefsKey, 0);
		doublePointBoosts = PlayerPrefs.GetInt(doublePointBoostsPrefsKey, 0);
		levelBoosts = PlayerPrefs.GetInt(levelBoostsPrefsKey, 0);
		megaHeadStartBoosts = PlayerPrefs.GetInt(megaHeadStartBoostsPrefsKey, 0);
		morePowerupsBoosts = PlayerPrefs.GetInt(morePowerupsBoostsPrefsKey, 0);
		ultraMagnetBoosts = PlayerPrefs.GetInt(ultraMagnetBoostsPrefsKey, 0);
		turboLevel = PlayerPrefs.GetInt(turboLevelPrefsKey, 0);
		doubleCoinsLevel = PlayerPrefs.GetInt(doubleCoinsLevelPrefsKey, 0);
		magnetLevel = PlayerPrefs.GetInt(magnetLevelPrefsKey, 0);
		extraTimeLevel = PlayerPrefs.GetInt(extraTimeLevelPrefsKey, 0);
	}

	// Logout: the account owns nothing
	public static void Reset() {
		// Goes through the properties rather than the fields so that each zero is also written to
		// PlayerPrefs. This makes ten Save calls in a row.
		ExtraLives = 0;
		DoublePointBoosts = 0;
		LevelBoosts = 0;
		MegaHeadStartBoosts = 0;
		MorePowerupsBoosts = 0;
		UltraMagnetBoosts = 0;
		TurboLevel = 0;
		DoubleCoinsLevel = 0;
		MagnetLevel = 0;
		ExtraTimeLevel = 0;
	}

	/// <summary>
	/// Sets the field first, then the PlayerPrefs entry, then flushes with Save, so the value
	/// survives a quit right after the change. The value is stored as given, so ranges such as the
	/// levels' 0 to 6 must be kept by callers. For example, TurboLevel = 3 sets turboLevel to 3 and
	/// saves 3 under PowerupTurboLevel.
	/// </summary>
	private static void Set(ref int field, int value, string prefsKey) {
		field = value;
		PlayerPrefs.SetInt(prefsKey, value);
		PlayerPrefs.Save();
	}
}
