/*
 * Holds the results of one finished run and turns them into the JSON sent to the server. Distance,
 * coins and points are stored masked in their fields and read back through the properties. Points
 * are computed from coins and distance in the constructor and checked again in GetJSON. Extra
 * keyed values added after construction are merged in by MakeDictionary. The id comes from the UTC
 * time of construction, and RunHistory stores the run under it.
 */
using System;
using System.Collections.Generic;

using static GameInfo;

public class RunData {
    /// <summary>
    /// These keys are passed to AddExtraData or written by SetRunType, and they end up as top-level
    /// fields of the run JSON.
    /// </summary>
    public const string EXTRA_GOLD_CAP_CURRENT = "goldCapsRun";
    public const string EXTRA_GOLD_CAP_TOTAL = "goldCapsTotal";
    public const string EXTRA_PLATINUM_CAP_CURRENT = "platinumCapsRun";
    public const string EXTRA_PLATINUM_CAP_TOTAL = "platinumCapsTotal";
    public const string EXTRA_DIAMONDS_CURRENT = "diamondsCollectedRun";
    public const string EXTRA_DIAMONDS_TOTAL = "diamondsCollectedTotal";
    public const string EXTRA_RUN_TYPE = "runType";
    public string id;
    private int distance;
    private int coins;
    private int points;
    private int outlook;
    private int[] usedPowers;
    private bool isNewRecord;
    private int jumps;
    private int slides;
    private int minigamesWon;
    private int time;
    private int fingerDistance;
    public bool hasAutoPost;
    private Dictionary<string, object> extraData;
    private List<int> achievements;
    private const string idDictKey = "date";
    private const string distanceDictKey = "distance";
    private const string coinsDictKey = "coins";
    private const string pointsDictKey = "points";
    private const string outlookDictKey = "outlook";
    private const string newRecordDictKey = "is_new_record";
    private const string achievementsDictKey = "achievements";
    private const string usedPowersDictKey = "power_ups";
    private const string autoPostDictKey = "is_auto_post";
    private const string fingerDistanceDictKey = "finger_distance";
    private const string slidesDictKey = "slides";
    private const string jumpsDictKey = "jumps";
    private const string minigamesDictKey = "won_minigames";
    private const string timeDictKey = "time";
    private const string levelDictKey = "level";
    private const string versionDictKey = "version";

    /// <summary>
    /// The setter stores 37 ^ (value + 12), because + binds tighter than ^, and the getter undoes
    /// it. For example, 100 is stored as 112 ^ 37 = 85, and (85 ^ 37) - 12 gives back 100.
    /// </summary>
    public int Distance
    {
      get
      {
        return (this.distance ^ 37) - 12;
      }
      set
      {
        this.distance = 37 ^ value + 12;
      }
    }

    /// <summary>
    /// Masked the same way as Distance, with its own two constants.
    /// </summary>
    public int Coins
    {
      get
      {
        return (this.coins ^ 50) - 81;
      }
      set
      {
        this.coins = 50 ^ value + 81;
      }
    }

    public int Points
    {
      get
      {
        return (this.points ^ 86) - 22;
      }
      set
      {
        this.points = 86 ^ value + 22;
      }
    }

    public RunData(int coins, int distance, int outlook, List<int> achievements, int[] usedPowers, bool isNewRecord, bool hasAutoPost, int fingerDistance, int slides, int jumps, int minigamesWon, int time)
    {
      this.CalcID();
      this.Coins = coins;
      this.Distance = distance;
      // usedPowers needs at least six entries, because slot 5 sets the flag passed to CalcPoints;
      // GetJSON repeats the same test.
      this.Points = GameHelper.CalcPoints(coins, distance, usedPowers[5] > 0);
      this.outlook = outlook;
      this.achievements = achievements;
      this.usedPowers = usedPowers;
      this.isNewRecord = isNewRecord;
      this.hasAutoPost = hasAutoPost;
      this.slides = slides;
      this.jumps = jumps;
      this.minigamesWon = minigamesWon;
      this.time = time;
      this.fingerDistance = fingerDistance;
      this.extraData = new Dictionary<string, object>();
    }

    public void SetRunType(GameMode mode)
    {
      // Dictionary.Add throws if runType is already present, so this can be called only once per
      // run.
      this.extraData.Add("runType", mode.ToString().ToLowerInvariant());
    }

    public void AddExtraData(string key, int data)
    {
      this.extraData.Add(key, data);
    }

    /// <summary>
    /// The id is the UTC year followed by month, day, hour, minute and second, each padded to two
    /// digits. Two runs built within the same second share an id.
    /// </summary>
    private void CalcID()
    {
      DateTime utcNow = DateTime.UtcNow;
      this.id = utcNow.Year.ToString() + utcNow.Month.ToString().PadLeft(2, '0') + utcNow.Day.ToString().PadLeft(2, '0') + utcNow.Hour.ToString().PadLeft(2, '0') + utcNow.Minute.ToString().PadLeft(2, '0') + utcNow.Second.ToString().PadLeft(2, '0');
    }

    public Dictionary<string, object> MakeDictionary()
    {
      Dictionary<string, object> run = new Dictionary<string, object>(5);
      run.Add("date", this.id);
      run.Add("distance", this.Distance);
      run.Add("coins", this.Coins);
      run.Add("points", this.Points);
      run.Add("is_new_record", this.isNewRecord);
      run.Add("is_auto_post", this.hasAutoPost);
      run.Add("outlook", this.outlook);
      run.Add("achievements", this.achievements);
      Dictionary<string, object> powers = new Dictionary<string, object>();
      for (int index = 0; index < this.usedPowers.Length; ++index)
      {
        // Only non-zero powers are sent, keyed by index: {0, 2, 0, 0, 0, 1} becomes {"1": 2, "5":
        // 1}.
        if (this.usedPowers[index] != 0)
          powers.Add(index.ToString(), this.usedPowers[index]);
      }
      run.Add("power_ups", powers);
      run.Add("jumps", this.jumps);
      run.Add("slides", this.slides);
      run.Add("won_minigames", this.minigamesWon);
      run.Add("time", this.time);
      run.Add("finger_distance", this.fingerDistance);
      run.Add("level", PlayerInfo.Level);
      run.Add("version", 3);
      // An extra key equal to any built-in key, or one added twice, makes Add throw.
      foreach (KeyValuePair<string, object> extra in this.extraData)
      {
        run.Add(extra.Key, extra.Value);
      }
      return run;
    }

    public string GetJSON()
    {
      // If the stored points no longer match what coins and distance give, all three are set to 0
      // before serializing.
      if (this.Points != GameHelper.CalcPoints(this.Coins, this.Distance, this.usedPowers[5] > 0))
      {
        this.Points = 0;
        this.Coins = 0;
        this.Distance = 0;
      }
      return MiniJSON.Json.Serialize(this.MakeDictionary());
    }
}
