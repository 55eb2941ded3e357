using System.Reflection;
using UnityEngine;
using Xunit;

// The run's pause (its button, the back key, the app going to the background) and the rating prompt
// at the game's start, as the player meets them in the start's scene.
public class PauseAndRatingTests : SceneTest
{
	[Fact]
	public void TheRunPausesAtItsButtonTheBackKeyAndInTheBackground()
	{
		UIControl ui = Menu(true);
		Session.StartRun();
		Session.Run(2f);
		// The pause button shows the pause pane; the distance stands still behind it.
		Session.Press(ui.pauseButton.transform, "PauseAction");
		Assert.True(ui.pausePane.gameObject.activeSelf);
		string distance = ui.distanceDisplay.Text;
		Player.Wait(2f);
		Assert.Equal(distance, ui.distanceDisplay.Text);
		// Resumed, the countdown plays and the run goes on.
		Session.Press(ui.pausePane, "ResumeAction");
		Assert.False(ui.pausePane.gameObject.activeSelf);
		Session.Run(2f);
		Assert.True(Scene.controller.IsPlaying());
		Assert.NotEqual(distance, ui.distanceDisplay.Text);

		// The back key pauses the run, and again resumes it.
		Session.Back();
		Assert.True(ui.pausePane.gameObject.activeSelf);
		distance = ui.distanceDisplay.Text;
		Player.Wait(2f);
		Assert.Equal(distance, ui.distanceDisplay.Text);
		Session.Back();
		Session.Run(2f);
		Assert.NotEqual(distance, ui.distanceDisplay.Text);

		// The app sent to the background pauses the run; back in front, it waits on the pause pane.
		Host.ApplicationPause(true);
		Host.ApplicationPause(false);
		Assert.True(ui.pausePane.gameObject.activeSelf);
		distance = ui.distanceDisplay.Text;
		Player.Wait(2f);
		Assert.Equal(distance, ui.distanceDisplay.Text);

		// The water reached while paused ends the run, and it stays over.
		Scene.controller.Drown();
		Assert.False(Scene.controller.IsPlaying());
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheRatingPopupAsksAtEachStartUntilNever()
	{
		// The player quits with the back key (the prefs are saved on the way out) and starts the game
		// again, which listens to the back key anew.
		Rating Restart() {
			Assert.Empty(Host.exceptions);
			Session.Back();
			Host.Reset();
			typeof(EscapeListener).GetField("EscapeEvent", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
			Session.Load(3);
			return Object.FindObjectOfType<Rating>();
		}
		// A registered player reaches level 3 in a run (each coin is a point of experience); the run takes
		// the level to the server, whose level each start loads.
		UIControl ui = Menu(true);
		Session.StartRun();
		Session.Run(20f);
		Assert.Equal(3, PlayerInfo.Level);
		Session.Crash();
		Session.Press(ui.gameOverPane, "BackToMainAction");
		Rating rating = Restart();
		Assert.True(rating.popup.activeSelf);
		// "Later" asks again at the next start, and so does the back key.
		Session.Press(rating.popup.transform, "DelayRateAction");
		Assert.False(rating.popup.activeSelf);
		rating = Restart();
		Assert.True(rating.popup.activeSelf);
		Session.Back();
		Assert.False(rating.popup.activeSelf);
		rating = Restart();
		Assert.True(rating.popup.activeSelf);
		// "Never" stops asking.
		Session.Press(rating.popup.transform, "NeverRateAction");
		Assert.False(rating.popup.activeSelf);
		rating = Restart();
		Assert.False(rating.popup.activeSelf);
		Assert.Empty(Host.exceptions);
	}
}
