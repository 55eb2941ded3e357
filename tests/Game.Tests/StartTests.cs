using System;
using System.Linq;
using UnityEngine;
using Xunit;

// The game's jobs as the start (Example) plays them in the whole scene: a run from the tap to the
// rankings, the first run's tutorial, the contests' entry, a new run from the game-over pane and the
// continue prompt.
public class StartTests : SceneTest
{
	[Fact]
	public void ARunCountsItsCoinsEndsAtAnObstacleAndReachesTheRankings()
	{
		UIControl ui = Menu(true);
		// A tap starts the run after the countdown; the coins the cap meets are counted on the HUD.
		Session.StartRun();
		Assert.True(Scene.controller.IsPlaying());
		Assert.False(ui.mainMenu.gameObject.activeSelf);
		Session.Run(6f);
		int coins = Scene.controller.CoinsCollected;
		Assert.True(coins > 0);
		Assert.Equal(coins.ToString(), ui.coinCountDisplay.Text);

		// Without lives the hit ends the run: the game-over pane counts up the run's coins and distance.
		Session.Crash();
		Assert.False(Scene.controller.IsPlaying());
		Assert.True(ui.gameOverPane.gameObject.activeSelf);
		Assert.Equal(Scene.controller.CoinsCollected.ToString(), Session.Counted(ui.gameOverPane.coinsCounter));
		string points = Session.Counted(ui.gameOverPane.pointsCounter);

		// Back in the menu the run goes to the server, and the rankings show it with its points.
		Session.Press(ui.gameOverPane, "BackToMainAction");
		Assert.True(ui.mainMenu.gameObject.activeSelf);
		Session.Press(ui.mainMenu, "RankingsAction");
		RollingListItem row = ui.rankingPane.rollingList.items.Single(i => i.gameObject.activeSelf);
		Assert.Equal("GRACZ", row.nameDisplay.text);
		Assert.Equal(points, row.pointsDisplay.text);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheFirstRunStopsAtEachTutorialStepUntilItsSwipe()
	{
		UIControl ui = Menu(false);
		Session.StartRun();
		foreach(Direction asked in new[] { Direction.Right, Direction.Left, Direction.Forward, Direction.Backward, Direction.Left }) {
			// The run stops where the step's collider is met and the arrow shows the swipe to make.
			for(int i = 0; i < 300 && !ui.tutorialArrow.gameObject.activeSelf; i++) {
				Player.Wait(Player.dt);
			}
			Assert.True(Scene.controller.IsPaused());
			Assert.False(ui.pauseButton.activeSelf);
			// Another swipe leaves it there; the asked one goes on.
			Player.Swipe(asked == Direction.Backward ? Direction.Forward : Direction.Backward);
			Assert.True(Scene.controller.IsPaused());
			Assert.Equal(asked, Session.TutorialStep());
			Assert.False(Scene.controller.IsPaused());
			Assert.False(ui.tutorialArrow.gameObject.activeSelf);
		}
		// The last swipe took the corner and ended the tutorial for good: the run goes on with the pause
		// button, and swipes reach the cap directly.
		Assert.True(PlayerInfo.tutorialCompleted);
		PlayerInfo.Load();
		Assert.True(PlayerInfo.tutorialCompleted);
		Assert.True(ui.pauseButton.activeSelf);
		Assert.Null(Session.TutorialStep());
		Player.Wait(1f);
		Player.Swipe(Direction.Forward);
		Assert.True(Scene.cap.IsInAir());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AContestStartsFromItsButtonAfterItsTutorialPopup()
	{
		// (on a day of free entry to the contests, by the server's clock)
		server.Now = new DateTime(2016, 4, 13, 18, 0, 0, DateTimeKind.Utc);
		UIControl ui = Menu(true);
		Session.Press(ui.mainMenu, "ContestAction");
		Session.Press(ui.contestMenuPane, "BridgesAction");
		// The contest menu closes and the mode's tutorial popup shows; the run waits for it.
		Assert.Equal(GameInfo.GameMode.Bridges, GameInfo.mode);
		Assert.False(ui.contestMenuPane.gameObject.activeSelf);
		Assert.True(ui.popupBridgesTutorial.gameObject.activeSelf);
		Assert.False(Scene.controller.IsPlaying());
		Session.Press(ui.popupBridgesTutorial, "Close");
		Session.Run(1f);
		Assert.True(Scene.controller.IsPlaying());
		Assert.True(ui.diamondCountDisplay.gameObject.activeInHierarchy);
		// Its game-over pane offers no new run; the menu brings back the normal mode.
		Session.Crash();
		Assert.True(ui.gameOverPane.gameObject.activeSelf);
		Assert.False(ui.gameOverPane.againButton.activeSelf);
		Session.Press(ui.gameOverPane, "BackToMainAction");
		Assert.Equal(GameInfo.GameMode.Normal, GameInfo.mode);

		// The kite contest the same way, with its own popup, and the super jump in the HUD.
		Session.Press(ui.mainMenu, "ContestAction");
		Session.Press(ui.contestMenuPane, "KiteAction");
		Assert.True(ui.popupKiteTutorial.gameObject.activeSelf);
		Assert.False(Scene.controller.IsPlaying());
		Session.Press(ui.popupKiteTutorial, "Close");
		Session.Run(1f);
		Assert.Equal(GameInfo.GameMode.Kite, GameInfo.mode);
		Assert.True(Scene.controller.IsPlaying());
		Assert.True(ui.superJumpButton.gameObject.activeInHierarchy);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void PlayAgainStartsANewRunAtOnce()
	{
		UIControl ui = Menu(true);
		Session.StartRun();
		Session.Run(3f);
		Session.Crash();
		Assert.True(ui.gameOverPane.againButton.activeSelf);
		// The pane closes and a new run counts down from nothing, without the menu.
		Session.Press(ui.gameOverPane, "PlayAgainAction");
		Assert.False(ui.gameOverPane.gameObject.activeSelf);
		Assert.False(ui.mainMenu.gameObject.activeSelf);
		Assert.Equal("0", ui.coinCountDisplay.Text);
		Session.Run(0.5f);
		Assert.True(Scene.controller.IsPlaying());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void AHitWithLivesAsksToContinueAtADoublingCost()
	{
		UIControl ui = Menu(true);
		PowerupManager.ExtraLives = 3;
		Session.StartRun();
		// The first hit offers to go on for a life: taken, the run goes on.
		Session.Crash();
		Assert.True(ui.bailoutPrompt.activeSelf);
		Assert.Equal("1", ui.bailoutCostDisplay.Text);
		Session.Press(ui.bailoutPrompt.transform, "ContinueAction");
		Assert.Equal(2, PowerupManager.ExtraLives);
		Assert.True(Scene.controller.IsPlaying());
		// The next costs two; refused, the run ends and the lives stay.
		Session.Crash();
		Assert.Equal("2", ui.bailoutCostDisplay.Text);
		Session.Press(ui.bailoutPrompt.transform, "GiveUpAction");
		Assert.False(ui.bailoutPrompt.activeSelf);
		Assert.True(ui.gameOverPane.gameObject.activeSelf);
		Assert.Equal(2, PowerupManager.ExtraLives);
		Assert.Empty(Host.exceptions);
	}
}
