using UnityEngine;
using EventExtensions;

// Achievements: each type has three tiers, unlocked once when a value reaches the tier's
// threshold. Unlocking gives coins and is announced with the achievement's id and name. Tiers
// count from 1; GetDescription takes the tier's index (tier - 1), as AchievItem calls it.
public static class Achievements
{
	public enum Type {
		Points,
		Coins,
		Slides,
		Jumps,
		OverallSlides,
		OverallJumps,
		RunTime,
		ConsecutiveDays
	}

	private const int TierCount = 3;

	// The achievement's id and the message to show
	public static event EventDelegate<int, string> UnlockedEvent;

	private const string prefsKey = "Achievements";

	// Per type, the value each tier needs
	private static readonly long[][] thresholds = {
		new long[] { 10000, 100000, 1000000 },	// Points, all runs
		new long[] { 1000, 10000, 100000 },		// Coins, all runs
		new long[] { 10, 25, 50 },				// Slides, one run
		new long[] { 10, 25, 50 },				// Jumps, one run
		new long[] { 100, 1000, 10000 },		// Slides, all runs
		new long[] { 100, 1000, 10000 },		// Jumps, all runs
		new long[] { 1, 3, 5 },					// Minutes of one run
		new long[] { 3, 7, 14 }					// Days in a row
	};

	private static readonly string[] names = {
		"Punktowiec",
		"Zbieracz gwiazdek",
		"Ślizgacz",
		"Skoczek",
		"Mistrz ślizgu",
		"Mistrz skoku",
		"Maratończyk",
		"Stały bywalec"
	};

	private static readonly string[] descriptions = {
		"Zdobądź łącznie {0} punktów",
		"Zbierz łącznie {0} gwiazdek",
		"Zrób {0} ślizgów w jednym biegu",
		"Zrób {0} skoków w jednym biegu",
		"Zrób łącznie {0} ślizgów",
		"Zrób łącznie {0} skoków",
		"Biegnij {0} min w jednym biegu",
		"Graj {0} dni z rzędu"
	};

	private static readonly string[] tierNumerals = { "I", "II", "III" };

	// Coins given for unlocking a tier
	private static readonly int[] rewards = { 100, 250, 500 };

	private static bool[] unlocked = new bool[names.Length * TierCount];

	// The id the server knows the achievement by: type * 10 + tier
	private static int GetID(Type type, int tier) {
		return (int)type * 10 + tier;
	}

	public static string GetName(Type type, int tier) {
		return names[(int)type] + " " + tierNumerals[tier - 1];
	}

	public static string GetDescription(Type type, int tierIndex) {
		return string.Format(descriptions[(int)type], thresholds[(int)type][tierIndex]);
	}

	public static bool IsUnlocked(Type type, int tier) {
		return unlocked[Index(type, tier)];
	}

	// Unlocks every tier of the type that the value reaches and that is still locked. Each unlock
	// is on disk at once (the coins it gives save the prefs), so saveNow has nothing left to do.
	public static void TryUnlocking(Type type, long value, bool saveNow = false) {
		for(int tier = 1; tier <= TierCount; ++tier) {
			if(value >= thresholds[(int)type][tier - 1] && !unlocked[Index(type, tier)]) {
				unlocked[Index(type, tier)] = true;
				// Stored before the coins are given, which writes the prefs to disk.
				Store();

				PlayerInfo.AddCoins(rewards[tier - 1]);
				UnlockedEvent.Fire(GetID(type, tier), GetName(type, tier));
			}
		}
	}

	// An achievement the server says the account has: unlocked quietly, with no coins.
	public static void UnlockByID(int id) {
		int type = id / 10;
		int tier = id % 10;
		if(type >= 0 && type < names.Length && tier >= 1 && tier <= TierCount) {
			unlocked[Index((Type)type, tier)] = true;
			Save();
		}
	}

	// One '0' or '1' per tier, type by type
	public static void Load() {
		unlocked = new bool[unlocked.Length];
		string stored = PlayerPrefs.GetString(prefsKey, string.Empty);
		for(int i = 0; i < stored.Length && i < unlocked.Length; ++i) {
			unlocked[i] = stored[i] == '1';
		}
	}

	public static void Save() {
		Store();
		PlayerPrefs.Save();
	}

	// Logout: nothing is unlocked
	public static void Reset() {
		unlocked = new bool[unlocked.Length];
		Save();
	}

	// Writes the unlocks to the prefs without writing the prefs to disk
	private static void Store() {
		char[] stored = new char[unlocked.Length];
		for(int i = 0; i < stored.Length; ++i) {
			stored[i] = unlocked[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(prefsKey, new string(stored));
	}

	private static int Index(Type type, int tier) {
		return (int)type * TierCount + tier - 1;
	}
}
