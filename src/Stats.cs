using System;
using UnityEngine;

// The player's records and totals over all runs, shown in the stats pane and kept in step with
// the server (which names each stat by its number in Stat).
public static class Stats
{
	public enum Stat {
		RecordDistance,
		RecordRunTime,
		OverallDistance,
		OverallPoints,
		OverallCoins,
		OverallJumps,
		OverallSlides,
		OverallRunTime,
		FingerDistanceTravelled,
		OverallMinigamesWon,
		ContestsWon,
		PowerupLifeUsedTimes,
		PowerupMagnetUsedTimes,
		PowerupTurboUsedTimes,
		PowerupDoubleUsedTimes,
		CapTextSeenTimes,
		// Kept apart in TotalDistanceByAllPlayers, as the server sends it
		TotalPlayersDistance
	}

	private const string prefsKey = "Stats";

	private static long[] values = new long[Enum.GetValues(typeof(Stat)).Length];

	// The distance run by all players together, as the server sends it (text, in metres)
	public static string TotalDistanceByAllPlayers = "0";

	public static long RecordDistance {
		get { return values[(int)Stat.RecordDistance]; }
	}

	public static long OverallPoints {
		get { return values[(int)Stat.OverallPoints]; }
	}

	public static long OverallCoins {
		get { return values[(int)Stat.OverallCoins]; }
	}

	public static long OverallJumps {
		get { return values[(int)Stat.OverallJumps]; }
	}

	public static long OverallSlides {
		get { return values[(int)Stat.OverallSlides]; }
	}

	public static long PowerupLifeUsedTimes {
		get { return values[(int)Stat.PowerupLifeUsedTimes]; }
		set { values[(int)Stat.PowerupLifeUsedTimes] = value; }
	}

	public static long PowerupMagnetUsedTimes {
		get { return values[(int)Stat.PowerupMagnetUsedTimes]; }
		set { values[(int)Stat.PowerupMagnetUsedTimes] = value; }
	}

	public static long PowerupTurboUsedTimes {
		get { return values[(int)Stat.PowerupTurboUsedTimes]; }
		set { values[(int)Stat.PowerupTurboUsedTimes] = value; }
	}

	public static long PowerupDoubleUsedTimes {
		get { return values[(int)Stat.PowerupDoubleUsedTimes]; }
		set { values[(int)Stat.PowerupDoubleUsedTimes] = value; }
	}

	// Spin jumps, which show the text on the cap
	public static long CapTextSeenTimes {
		get { return values[(int)Stat.CapTextSeenTimes]; }
		set { values[(int)Stat.CapTextSeenTimes] = value; }
	}

	public static long GetStatValue(Stat stat) {
		return values[(int)stat];
	}

	public static void SetStatValue(Stat stat, long value) {
		SetStatValue((int)stat, value);
	}

	// By the server's number; numbers that name no stat here are ignored.
	public static void SetStatValue(int stat, long value) {
		if(stat >= 0 && stat < values.Length && stat != (int)Stat.TotalPlayersDistance) {
			values[stat] = value;
		}
	}

	// A finished run: the records are kept when beaten, everything else is added up. Saved at once.
	public static void AddRunResults(RunData run, int time, int fingerDistance, int slides, int jumps, int minigamesWon) {
		if(run.Distance > values[(int)Stat.RecordDistance]) {
			values[(int)Stat.RecordDistance] = run.Distance;
		}
		if(time > values[(int)Stat.RecordRunTime]) {
			values[(int)Stat.RecordRunTime] = time;
		}

		values[(int)Stat.OverallDistance] += run.Distance;
		values[(int)Stat.OverallPoints] += run.Points;
		values[(int)Stat.OverallCoins] += run.Coins;
		values[(int)Stat.OverallJumps] += jumps;
		values[(int)Stat.OverallSlides] += slides;
		values[(int)Stat.OverallRunTime] += time;
		values[(int)Stat.FingerDistanceTravelled] += fingerDistance;
		values[(int)Stat.OverallMinigamesWon] += minigamesWon;

		Save();
	}

	// Stored as the values joined by ';', in the order of Stat
	public static void Load() {
		values = new long[values.Length];
		string stored = PlayerPrefs.GetString(prefsKey, string.Empty);
		if(string.IsNullOrEmpty(stored)) {
			return;
		}

		string[] parts = stored.Split(';');
		for(int i = 0; i < parts.Length && i < values.Length; ++i) {
			long value;
			if(long.TryParse(parts[i], out value)) {
				values[i] = value;
			}
		}
	}

	public static void Save() {
		PlayerPrefs.SetString(prefsKey, string.Join(";", values));
		PlayerPrefs.Save();
	}

	// Logout: the account's stats are gone (the all-players distance is not the account's)
	public static void Reset() {
		values = new long[values.Length];
		Save();
	}
}
