using System;
using System.Reflection;
using UnityEngine;
using Xunit;

// Slips that gave a wrong result, tried as a player would: the runs' powerups and minutes, the events'
// hours, the contest menu's popup, the runs saved for a logged-out account, and the stats' tabs.
public class SlipTests : SceneTest
{
	[Fact]
	public void TheMorePowerupsBoostMakesPowerupCoinsCommonerAndEachRunStartsItsMinuteAfresh()
	{
		UIControl ui = Menu(true);
		RunTimer timer = Scene.controller.GetComponentInChildren<RunTimer>();
		void PlayTo(float time) {
			do {
				Session.Run(Player.dt);
			} while(timer.time < time && Scene.controller.IsPlaying());
		}
		FieldInfo oneIn = typeof(RoadItemSpawner).GetField("specialCoinSpawnRandomMax", BindingFlags.Instance | BindingFlags.NonPublic);
		PowerupManager.MorePowerupsBoosts = 1;
		// The runs last (no hits) until their crash.
		Scene.controller.SwitchGodMode();
		Session.StartRun();
		int boosted = (int)oneIn.GetValue(Scene.controller.townBuilder.roadItemSpawner);
		for(int run = 0; run < 2; run++) {
			// Each minute of a run speeds the town up, the first one at its 60th second.
			PlayTo(59.5f);
			Assert.True(Scene.controller.IsPlaying());
			Assert.Equal(60f, Scene.town.speed);
			PlayTo(60.5f);
			Assert.Equal(62f, Scene.town.speed);
			if(run == 0) {
				Scene.controller.SwitchGodMode();
				Session.Crash();
				Session.Press(ui.gameOverPane, "PlayAgainAction");
				Scene.controller.SwitchGodMode();
			}
		}
		// The boosted run had a powerup coin in fewer coin slots than the plain run after it.
		Assert.True(boosted < (int)oneIn.GetValue(Scene.controller.townBuilder.roadItemSpawner));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AnEventKeepsItsHoursOnADeviceInPoland()
	{
		// Double diamonds from 15:00 to 19:00 Polish time (13:00 to 17:00 UTC), 30 March 2016.
		string zone = Environment.GetEnvironmentVariable("TZ");
		Environment.SetEnvironmentVariable("TZ", "Europe/Warsaw");
		TimeZoneInfo.ClearCachedData();
		try {
			server.Now = new DateTime(2016, 3, 30, 12, 30, 0, DateTimeKind.Utc);
			SpecialEvents.Init();
			Run(0.1f);
			Assert.False(SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleDiamonds));
			server.Now = new DateTime(2016, 3, 30, 16, 30, 0, DateTimeKind.Utc);
			SpecialEvents.CheckDateOnServer();
			Run(0.1f);
			Assert.True(SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleDiamonds));
		} finally {
			Environment.SetEnvironmentVariable("TZ", zone);
			TimeZoneInfo.ClearCachedData();
		}
	}

	[Fact]
	public void TheContestMenuShowsTheServersPopup()
	{
		// The shown popups as saved before the contest menu had its place in the list
		PlayerPrefs.SetString("Popup", "-1;-1;-1;-1;-1");
		PlayerPrefs.Save();
		server.AddPopup((int)PopupManager.MenuLocation.ContestMenu, (int)PopupData.Type.Happy, "KONKURS", "Graj o nagrody!");
		UIControl ui = Menu(true);
		Session.Press(ui.mainMenu, "ContestAction");
		Assert.True(Popup.instance);
		Assert.Equal("KONKURS", Popup.instance.titleDisplay.text);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ALogoutDropsTheRunsNotYetSent()
	{
		Menu(true);
		// Offline, the run saved on the way back to the menu waits to be sent.
		Application.internetReachability = NetworkReachability.NotReachable;
		Session.StartRun();
		Session.Crash();
		Session.Press(Scene.ui.gameOverPane, "BackToMainAction");
		string id = SecurePrefs.GetString("SavedRunIDs");
		Assert.NotEmpty(SecurePrefs.GetString("Run" + id));
		// After the logout the next account would send it as its own at the next start.
		LogoutRequestor.LogoutSucceeded();
		Assert.Empty(SecurePrefs.GetString("SavedRunIDs"));
		Assert.Empty(SecurePrefs.GetString("Run" + id));
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheStatsTabsShowTheirOwnPages()
	{
		// Offline, every stats fetch fails at once.
		Application.internetReachability = NetworkReachability.NotReachable;
		Global.Init();
		StatsPane pane = Spawn<StatsPane>();
		Host.Fill(pane);
		pane.Toggle(true);
		Press(pane, "SwitchToSecondPageAction");
		Assert.True(pane.achievPage.activeSelf);
		// Reopened on the achievements tab, the pane shows the achievements again.
		pane.Toggle(false);
		pane.Toggle(true);
		Assert.True(pane.achievPage.activeSelf);
		Assert.False(pane.statsPage.activeSelf);

		// On the stats page the single-run and total tabs light up with their pages.
		StatsPage page = Spawn<StatsPage>();
		Host.Fill(page);
		Press(page, "SwitchToSecondPageAction");
		Assert.True(page.singleRunPage.activeSelf);
		Assert.Same(page.activeUnderlayMesh, page.singleRunMeshFilter.sharedMesh);
		Press(page, "SwitchToFirstPageAction");
		Assert.True(page.totalPage.activeSelf);
		Assert.Same(page.activeUnderlayMesh, page.totalMeshFilter.sharedMesh);
		Assert.Empty(Host.exceptions);
	}
}
