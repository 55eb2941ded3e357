using UnityEngine;
using EventExtensions;

// The player's progress: coins, diamonds, level and experience, gold and platinum caps, outfits,
// and the first-run flags. Currencies are kept in SecurePrefs, the rest in PlayerPrefs. Every
// change is written to the prefs at once; Save also writes them to disk.
public static class PlayerInfo
{
	public static event EventDelegate CurrenciesChangedEvent;
	// A purchase was refused for lack of coins
	public static event EventDelegate InsufficientCurrenciesEvent;
	public static event EventDelegate LevelUpEvent;

	private const int MaxLevel = 100;
	// Outfits are shop ids 101 to 145; the first set (index 0 in the shop) is free and has no
	// entry here.
	private const int OutfitCount = 45;

	private const string coinsPrefsKey = "PlayerCoins";
	private const string diamondsPrefsKey = "PlayerDiamonds";
	private const string goldCapsPrefsKey = "PlayerGoldCaps";
	private const string platinumCapsPrefsKey = "PlayerPlatinumCaps";
	private const string levelPrefsKey = "PlayerLevel";
	private const string xpPrefsKey = "PlayerXP";
	private const string itemSetPrefsKey = "PlayerItemSet";
	private const string outfitsPrefsKey = "PlayerOutfits";
	private const string tutorialPrefsKey = "TutorialCompleted";
	private const string comicPrefsKey = "ComicShown";

	private static int coins;
	private static int diamonds;
	private static int goldCaps;
	private static int platinumCaps;
	private static int level = 1;
	private static int xp;
	private static int usedItemSet;

	public static bool[] unlockedOutfits = new bool[OutfitCount];
	public static bool tutorialCompleted;
	public static bool comicShown;

	public static int Coins {
		get { return coins; }
	}

	public static int Diamonds {
		get { return diamonds; }
	}

	// GameController keeps these at 15 at most.
	public static int GoldCaps {
		get { return goldCaps; }
		set {
			goldCaps = value;
			Store();
		}
	}

	public static int PlatinumCaps {
		get { return platinumCaps; }
		set {
			platinumCaps = value;
			Store();
		}
	}

	public static int Level {
		get { return level; }
		set {
			level = value;
			Store();
		}
	}

	// Share of the way to the next level, 0 to 1
	public static float LevelProgress {
		get { return level >= MaxLevel ? 1f : Mathf.Clamp01(xp / (float)XPToNextLevel()); }
	}

	// The outfit set the cap wears (0 is the free one)
	public static int UsedItemSet {
		get { return usedItemSet; }
		set {
			usedItemSet = value;
			Save();
		}
	}

	// Experience needed to go from the current level to the next
	private static int XPToNextLevel() {
		return 50 * Mathf.Max(1, level);
	}

	public static void AddXP(int amount) {
		if(level >= MaxLevel) {
			return;
		}

		xp += amount;
		// Takes the experience of the current level before the level goes up, so a big gain can
		// go up several levels.
		while(level < MaxLevel && xp >= XPToNextLevel()) {
			xp -= XPToNextLevel();
			LevelUp();
		}
		Store();
	}

	// One level up (bought in the shop or earned); does nothing at the top level.
	public static void LevelUp() {
		if(level >= MaxLevel) {
			return;
		}

		level++;
		if(level == MaxLevel) {
			xp = 0;
		}
		Store();
		LevelUpEvent.Fire();
	}

	public static void AddCoins(int amount) {
		coins += amount;
		Save();
		CurrenciesChangedEvent.Fire();
	}

	public static void AddDiamonds(int amount) {
		diamonds += amount;
		Save();
		CurrenciesChangedEvent.Fire();
	}

	// The server's count of the player's diamonds
	public static void SetDiamonds(int amount) {
		diamonds = amount;
		Save();
		CurrenciesChangedEvent.Fire();
	}

	// Spends coins on a shop item. With too few coins nothing is spent, the refusal is announced
	// and false returned. The coins spent are counted for the shop report to the server.
	public static bool TryToSpend(int price) {
		if(price > coins) {
			InsufficientCurrenciesEvent.Fire();
			return false;
		}

		coins -= price;
		ShopHistory.CoinsSpent += price;
		Save();
		CurrenciesChangedEvent.Fire();
		return true;
	}

	// index is the outfit's shop id minus 101
	public static void UnlockOutfit(int index) {
		if(index >= 0 && index < unlockedOutfits.Length) {
			unlockedOutfits[index] = true;
			Save();
		}
	}

	public static void Load() {
		coins = GetSecureInt(coinsPrefsKey);
		diamonds = GetSecureInt(diamondsPrefsKey);
		goldCaps = GetSecureInt(goldCapsPrefsKey);
		platinumCaps = GetSecureInt(platinumCapsPrefsKey);
		level = PlayerPrefs.GetInt(levelPrefsKey, 1);
		xp = PlayerPrefs.GetInt(xpPrefsKey, 0);
		usedItemSet = PlayerPrefs.GetInt(itemSetPrefsKey, 0);
		tutorialCompleted = PlayerPrefs.GetInt(tutorialPrefsKey, 0) == 1;
		comicShown = PlayerPrefs.GetInt(comicPrefsKey, 0) == 1;

		// One '0' or '1' per outfit
		unlockedOutfits = new bool[OutfitCount];
		string outfits = PlayerPrefs.GetString(outfitsPrefsKey, string.Empty);
		for(int i = 0; i < outfits.Length && i < OutfitCount; ++i) {
			unlockedOutfits[i] = outfits[i] == '1';
		}
	}

	public static void Save() {
		Store();
		PlayerPrefs.Save();
	}

	// Clears the account's progress (logout); the first-run flags stay, they belong to the device.
	public static void Reset() {
		coins = 0;
		diamonds = 0;
		goldCaps = 0;
		platinumCaps = 0;
		level = 1;
		xp = 0;
		usedItemSet = 0;
		unlockedOutfits = new bool[OutfitCount];
		Save();
		CurrenciesChangedEvent.Fire();
	}

	// Writes the values to the prefs without writing the prefs to disk
	private static void Store() {
		SecurePrefs.SetString(coinsPrefsKey, coins.ToString());
		SecurePrefs.SetString(diamondsPrefsKey, diamonds.ToString());
		SecurePrefs.SetString(goldCapsPrefsKey, goldCaps.ToString());
		SecurePrefs.SetString(platinumCapsPrefsKey, platinumCaps.ToString());
		PlayerPrefs.SetInt(levelPrefsKey, level);
		PlayerPrefs.SetInt(xpPrefsKey, xp);
		PlayerPrefs.SetInt(itemSetPrefsKey, usedItemSet);
		PlayerPrefs.SetInt(tutorialPrefsKey, tutorialCompleted.ToBit());
		PlayerPrefs.SetInt(comicPrefsKey, comicShown.ToBit());

		char[] outfits = new char[unlockedOutfits.Length];
		for(int i = 0; i < outfits.Length; ++i) {
			outfits[i] = unlockedOutfits[i] ? '1' : '0';
		}
		PlayerPrefs.SetString(outfitsPrefsKey, new string(outfits));
	}

	// 0 when the key is not set
	private static int GetSecureInt(string key) {
		int value;
		int.TryParse(SecurePrefs.GetString(key), out value);
		return value;
	}
}
