using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The contests' entry, their caps and the run's states the controller keeps, in the start's whole scene:
// the price of an entry, a won cap's summary, tilt steering after the tutorial, and a kite run continued
// after drowning.
public class ContestTests : SceneTest
{
	// The main menu of a registered player, on the evening of a free kite entry (18:00-24:00 CEST,
	// 4 August 2016).
	public ContestTests()
	{
		server.Now = new DateTime(2016, 8, 4, 18, 0, 0, DateTimeKind.Utc);
	}

	[Fact]
	public void AContestCostsTheModesCapUnlessItsEntryIsFree()
	{
		UIControl ui = Menu(true);
		// Without a gold cap the bridges are refused: an error, and no run.
		Session.Press(ui.mainMenu, "ContestAction");
		Session.Press(ui.contestMenuPane, "BridgesAction");
		Assert.True(ui.errorOverlay.gameObject.activeSelf);
		Assert.False(ui.popupBridgesTutorial.gameObject.activeSelf);
		Assert.Equal(GameInfo.GameMode.Normal, GameInfo.mode);

		// The kite is free tonight: it starts without platinum, the menu hidden under its popup.
		ui.errorOverlay.ConfirmAction();
		Session.Press(ui.contestMenuPane, "KiteAction");
		Assert.True(ui.popupKiteTutorial.gameObject.activeSelf);
		Assert.False(ui.mainMenu.gameObject.activeSelf);
		Assert.Equal(0, PlayerInfo.PlatinumCaps);
		Session.Press(ui.popupKiteTutorial, "Close");
		Session.Crash();
		Session.Press(ui.gameOverPane, "BackToMainAction");

		// Three gold caps from runs on the server, one of them on this device: the bridges take it and
		// tell the server, whose count (three less one) comes back.
		RunData run = new RunData(0, 100, 0, new List<int>(), new int[9], false, false, 0, 0, 0, 0, 0);
		run.AddExtraData(RunData.EXTRA_GOLD_CAP_CURRENT, 3);
		RunHistory.AddRun(run);
		PlayerInfo.GoldCaps = 1;
		Session.Press(ui.mainMenu, "ContestAction");
		Session.Press(ui.contestMenuPane, "BridgesAction");
		Assert.True(ui.popupBridgesTutorial.gameObject.activeSelf);
		Assert.Equal(2, PlayerInfo.GoldCaps);
		Assert.Equal("2", ui.goldCapCountDisplay.Text);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ARunThatWonACapShowsItsSummaryBeforeTheGameOverPane()
	{
		UIControl ui = Menu(true);
		Session.StartRun();
		Place(Scene.controller.townBuilder.roadItemSpawner.goldCapPool, Coin.Type.GoldCap, 10f);
		Session.Crash();
		Assert.True(ui.goldPlatinumSummaryPane.gameObject.activeSelf);
		Assert.False(ui.gameOverPane.gameObject.activeSelf);
		// Its button hands the run on to the game-over pane.
		Session.Press(ui.goldPlatinumSummaryPane, "Close");
		Assert.False(ui.goldPlatinumSummaryPane.gameObject.activeSelf);
		Assert.True(ui.gameOverPane.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TiltSteeringComesBackAfterTheTutorial()
	{
		SystemInfo.supportsGyroscope = true;
		Menu(false);
		Options.SteeringWithGyro = true;
		Session.StartRun();
		while(Session.TutorialStep() != null) {
		}
		// Tilt steering chosen before the first run: once the tutorial is over, a tilt to the left takes
		// the cap to the left side of the road.
		Input.gyro.gravity = new Vector3(-0.3f, 0f, 0f);
		Player.Wait(0.3f);
		Assert.True(Scene.cap.anchor.position.x < -5f);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AKiteRunContinuedAfterDrowningKeepsItsEnergy()
	{
		UIControl ui = Menu(true);
		PowerupManager.ExtraLives = 1;
		Session.Press(ui.mainMenu, "ContestAction");
		Session.Press(ui.contestMenuPane, "KiteAction");
		Session.Press(ui.popupKiteTutorial, "Close");
		// Without taps the kite runs out of energy and the cap drowns; a life goes on with a full bar.
		Session.Crash();
		Assert.False(Scene.controller.kitesurfingMinigame.enabled);
		Session.Press(ui.bailoutPrompt.transform, "ContinueAction");
		Assert.True(Scene.controller.IsPlaying());
		Assert.True(Scene.controller.kitesurfingMinigame.speedScale > 0f);
		Assert.Empty(Host.exceptions);
	}
}
