using System;
using System.Collections.Generic;
using EventExtensions;
using UnityEngine;
using Xunit;

// The player's data as the game's scripts use it: buying in the shop, levels, stored caps, stats,
// achievements, the run sent to the server, and a restart.
public class PlayerDataTests : GameTest
{
	public PlayerDataTests()
	{
		// The fresh prefs give every class its defaults.
		LoadSavedData();
	}

	// A run as GameController.CreateRunData builds it: nine powerup counters, index 5 is double points.
	static RunData NewRun(int coins, int distance, bool doublePoints)
	{
		int[] usedPowers = new int[9];
		usedPowers[5] = doublePoints ? 1 : 0;
		return new RunData(coins, distance, 0, new List<int>(), usedPowers, false, false, 0, 0, 0, 0, 0);
	}

	static Dictionary<string, object> Sent(RunData run)
	{
		return (Dictionary<string, object>)MiniJSON.Json.Deserialize(run.GetJSON());
	}

	[Fact]
	public void TouchingALifeBuysItUntilTheCoinsRunShort()
	{
		// A life priced in coins in the shop.
		GameObject itemObject = new GameObject("Life");
		itemObject.SetActive(false);
		LifePowerupItem item = itemObject.AddComponent<LifePowerupItem>();
		item.numberDisplay = new GameObject("Number").AddComponent<TextMesh>();
		item.priceDisplay = new GameObject("Price").AddComponent<ShadowedTextMesh>();
		item.price = 100;
		itemObject.SetActive(true);

		int refusals = 0;
		EventDelegate refused = () => refusals++;
		PlayerInfo.InsufficientCurrenciesEvent += refused;
		try {
			// The second touch spends the last coins exactly.
			PlayerInfo.AddCoins(200);
			Press(item, "ClickedAction");
			Press(item, "ClickedAction");
			Assert.Equal(0, PlayerInfo.Coins);
			Assert.Equal(2, PowerupManager.ExtraLives);
			Assert.Equal(0, refusals);

			PlayerInfo.AddCoins(99);
			Press(item, "ClickedAction");
			Assert.Equal(99, PlayerInfo.Coins);
			Assert.Equal(2, PowerupManager.ExtraLives);
			Assert.Equal(1, refusals);
		} finally {
			PlayerInfo.InsufficientCurrenciesEvent -= refused;
		}
	}

	[Fact]
	public void ExperienceLevelsUpOnceALevelUpToTheTop()
	{
		int levelUps = 0;
		EventDelegate counter = () => levelUps++;
		PlayerInfo.LevelUpEvent += counter;
		try {
			// One point a coin, as GameController gives it, until the first level-up.
			for(int i = 0; i < 100000 && PlayerInfo.Level == 1; i++) {
				PlayerInfo.AddXP(1);
			}
			Assert.Equal(2, PlayerInfo.Level);
			Assert.Equal(1, levelUps);
			Assert.Equal(0f, PlayerInfo.LevelProgress);

			// A huge gain goes up every level on the way and stops at 100, where the shop stops too.
			PlayerInfo.AddXP(100000000);
			Assert.Equal(100, PlayerInfo.Level);
			Assert.Equal(99, levelUps);
		} finally {
			PlayerInfo.LevelUpEvent -= counter;
		}
	}

	[Fact]
	public void StoredCapsStopAtFifteen()
	{
		// GameController's cap counters use only PlayerInfo, so it needs no Awake.
		GameObject controllerObject = new GameObject("GameController");
		controllerObject.SetActive(false);
		GameController control = controllerObject.AddComponent<GameController>();

		control.GoldCapsCollected = 14;
		control.GoldCapsCollected++;
		control.GoldCapsCollected++;
		Assert.Equal(15, PlayerInfo.GoldCaps);
		Assert.Equal(15, control.GoldCapsCollectedThisRun);

		// A jump past 15 counts only the room that was left.
		control.PlatinumCapsCollected = 10;
		control.PlatinumCapsCollected += 9;
		Assert.Equal(15, PlayerInfo.PlatinumCaps);
		Assert.Equal(15, control.PlatinumCapsCollectedThisRun);
	}

	[Fact]
	public void RunResultsKeepTheRecordsAndAddUpTheTotals()
	{
		Stats.AddRunResults(NewRun(100, 500, false), 60, 1000, 4, 6, 1);
		Stats.AddRunResults(NewRun(30, 300, true), 90, 800, 2, 3, 0);

		Assert.Equal(500, Stats.RecordDistance);
		Assert.Equal(90, Stats.GetStatValue(Stats.Stat.RecordRunTime));
		Assert.Equal(800, Stats.GetStatValue(Stats.Stat.OverallDistance));
		Assert.Equal(130, Stats.OverallCoins);
		Assert.Equal(GameHelper.CalcPoints(100, 500, false) + GameHelper.CalcPoints(30, 300, true), Stats.OverallPoints);
		Assert.Equal(6, Stats.OverallSlides);
		Assert.Equal(9, Stats.OverallJumps);
		Assert.Equal(150, Stats.GetStatValue(Stats.Stat.OverallRunTime));
		Assert.Equal(1800, Stats.GetStatValue(Stats.Stat.FingerDistanceTravelled));
		Assert.Equal(1, Stats.GetStatValue(Stats.Stat.OverallMinigamesWon));
	}

	[Fact]
	public void AnAchievementUnlocksAndIsAnnouncedOnce()
	{
		// The game was first opened three days ago and on every day since.
		PlayerPrefs.SetString("date", "2." + DateTime.UtcNow.AddDays(-3).AddHours(-1).ToString("u"));
		List<int> announced = new List<int>();
		EventDelegate<int, string> counter = (id, message) => announced.Add(id);
		Achievements.UnlockedEvent += counter;
		try {
			Spawn<ConsecutiveLaunchChecker>();
			Host.Frame(0.02f);
			// Coming back to the app checks the same three days again.
			Host.ApplicationPause(true);
			Host.ApplicationPause(false);

			Assert.Single(announced);
			Assert.True(Achievements.IsUnlocked(Achievements.Type.ConsecutiveDays, 1));
			Assert.False(Achievements.IsUnlocked(Achievements.Type.ConsecutiveDays, 2));
		} finally {
			Achievements.UnlockedEvent -= counter;
		}
	}

	[Fact]
	public void TheRunSentKeepsMatchingScoresAndZeroesAltered()
	{
		RunData run = NewRun(120, 400, true);
		Dictionary<string, object> sent = Sent(run);
		Assert.Equal(120L, sent["coins"]);
		Assert.Equal(400L, sent["distance"]);
		Assert.Equal((long)GameHelper.CalcPoints(120, 400, true), sent["points"]);

		// Coins that no longer give the points: coins, distance and points all go as 0.
		run.Coins = 5000;
		sent = Sent(run);
		Assert.Equal(0L, sent["coins"]);
		Assert.Equal(0L, sent["distance"]);
		Assert.Equal(0L, sent["points"]);
	}

	[Fact]
	public void ThePlayersDataSurviveARestart()
	{
		User.Set("42", "Gracz", "");
		User.InstallID = 7;
		PowerupManager.ExtraLives = 2;
		PowerupManager.DoubleCoinsLevel = 3;
		Stats.AddRunResults(NewRun(10, 700, false), 30, 0, 0, 0, 0);
		Achievements.TryUnlocking(Achievements.Type.Slides, 10);
		PlayerInfo.AddXP(20);
		PlayerInfo.UnlockOutfit(2);
		PlayerInfo.UsedItemSet = 3;
		PlayerInfo.tutorialCompleted = true;
		// The caps are saved with the coins at the end of the run.
		PlayerInfo.GoldCaps = 4;
		PlayerInfo.PlatinumCaps = 5;
		PlayerInfo.AddCoins(300);
		PlayerInfo.AddDiamonds(6);
		int coins = PlayerInfo.Coins;
		float progress = PlayerInfo.LevelProgress;

		// The prefs are read back from the file.
		Host.Reset();
		LoadSavedData();

		Assert.Equal("42", User.ID);
		Assert.Equal("Gracz", User.Nick);
		Assert.False(User.HasFB());
		Assert.Equal(7, User.InstallID);
		Assert.Equal(2, PowerupManager.ExtraLives);
		Assert.Equal(3, PowerupManager.DoubleCoinsLevel);
		Assert.Equal(700, Stats.RecordDistance);
		Assert.True(Achievements.IsUnlocked(Achievements.Type.Slides, 1));
		Assert.Equal(progress, PlayerInfo.LevelProgress);
		Assert.True(PlayerInfo.unlockedOutfits[2]);
		Assert.False(PlayerInfo.unlockedOutfits[1]);
		Assert.Equal(3, PlayerInfo.UsedItemSet);
		Assert.True(PlayerInfo.tutorialCompleted);
		Assert.Equal(4, PlayerInfo.GoldCaps);
		Assert.Equal(5, PlayerInfo.PlatinumCaps);
		Assert.Equal(coins, PlayerInfo.Coins);
		Assert.Equal(6, PlayerInfo.Diamonds);
	}
}
