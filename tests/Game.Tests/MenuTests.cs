using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The UI hub's buttons as the player presses them: the menu's panes, the registration pane, the rules popup and
// the Facebook prompt at game over.
public class MenuTests : SceneTest, IDisposable
{
	UIControl scene;

	// The registration pane unhooks its events in OnDestroy, which comes only to a pane that was once
	// active: its handlers are not left to the next tests.
	public new void Dispose()
	{
		if(scene) {
			scene.registerPane.gameObject.SetActive(true);
		}
		base.Dispose();
	}

	// The UI scene with blank parts, every part hidden as the scene starts (the rankings' too, so they send
	// nothing), joined to a controller that never wakes. Offline, so nothing asks the server.
	UIControl NewUI()
	{
		Application.internetReachability = NetworkReachability.NotReachable;
		Global.Init();
		GameObject root = new GameObject("UI");
		root.SetActive(false);
		UIControl ui = root.AddComponent<UIControl>();
		GameObject controllerObject = new GameObject("GameController");
		controllerObject.SetActive(false);
		GameController.instance = controllerObject.AddComponent<GameController>();
		GameController.instance.ui = ui;
		Host.Fill(ui, GameController.instance);
		// The parts that read their own renderer or layout, and one help page.
		List<Transform> parts = new List<Transform>();
		Collect(root.transform, parts);
		foreach(Transform part in parts) {
			part.gameObject.AddComponent<Renderer>();
			part.gameObject.SetActive(false);
		}
		ui.powerupDisplay.gameObject.AddComponent<UIFloatingElement>();
		ui.infoPane.pages = new Texture2D[] { new Texture2D(1, 1) };
		root.SetActive(true);
		ui.Init(GameController.instance);
		scene = ui;
		return ui;
	}

	static void Collect(Transform parent, List<Transform> parts)
	{
		foreach(Transform child in parent) {
			parts.Add(child);
			Collect(child, parts);
		}
	}

	[Fact]
	public void MenuButtonsOpenTheirPanes()
	{
		User.Set("7", "GRACZ", string.Empty);
		UIControl ui = NewUI();
		Assert.True(ui.mainMenu.gameObject.activeSelf);

		// Shop, rankings, stats, settings and codes open over the menu, each where the popups expect it.
		Press(ui, "ShopAction");
		Assert.True(ui.shopPane.gameObject.activeSelf);
		Assert.Equal(PopupManager.MenuLocation.Shop, PopupManager.currentLocation);
		Press(ui, "RankingsAction");
		Assert.True(ui.rankingPane.gameObject.activeSelf);
		Assert.Equal(PopupManager.MenuLocation.Ranking, PopupManager.currentLocation);
		Press(ui, "StatsAction");
		Assert.True(ui.statsPane.gameObject.activeSelf);
		Assert.Equal(PopupManager.MenuLocation.Stats, PopupManager.currentLocation);
		Press(ui, "SettingsAction");
		Assert.True(ui.settingsPane.gameObject.activeSelf);
		Press(ui, "CodeRedeemAction");
		Assert.True(ui.codeRedeemPane.gameObject.activeSelf);
		Assert.True(ui.mainMenu.gameObject.activeSelf);
		// Each of them closes with the back key (codes without Facebook too), the last opened first.
		Assert.Equal(new IHardwareBackable[] { ui.shopPane, ui.rankingPane, ui.statsPane, ui.settingsPane, ui.codeRedeemPane }, HardwareBackHandler.backStack);

		// The help pages take the menu's place until they close.
		Press(ui, "InfoAction");
		Assert.True(ui.infoPane.IsActive());
		Assert.False(ui.mainMenu.gameObject.activeSelf);
		Press(ui, "InfoCloseAction");
		Assert.False(ui.infoPane.IsActive());
		Assert.True(ui.mainMenu.gameObject.activeSelf);

		// The contest menu hides the menu too.
		Press(ui, "ContestAction");
		Assert.True(ui.contestMenuPane.gameObject.activeSelf);
		Assert.False(ui.mainMenu.gameObject.activeSelf);
		Assert.Equal(PopupManager.MenuLocation.ContestMenu, PopupManager.currentLocation);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void APlayerWithoutAnAccountRegistersFirst()
	{
		UIControl ui = NewUI();
		// No account: the registration pane instead of the menu.
		Assert.True(ui.registerPane.gameObject.activeSelf);
		Assert.False(ui.mainOverlay.activeSelf);
		Assert.False(ui.mainMenu.gameObject.activeSelf);
		Assert.False(ui.registerPane.forceLoggedOutPopup.activeSelf);

		// The pane hears the registration's answer: offline, the failure shows in it and it stays.
		Press(ui.registerPane, "AcceptNickAction");
		Assert.True(ui.registerPane.error.activeSelf);
		Assert.True(ui.registerPane.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void ALogoutBringsBackTheRegistration()
	{
		User.Set("7", "GRACZ", string.Empty);
		UIControl ui = NewUI();
		Assert.False(ui.registerPane.gameObject.activeSelf);
		Assert.True(ui.mainOverlay.activeSelf);

		// Logged out by the server: the pane again, saying so.
		LogoutRequestor.LogoutSucceeded();
		Assert.False(User.IsRegistered());
		Assert.True(ui.registerPane.gameObject.activeSelf);
		Assert.True(ui.registerPane.forceLoggedOutPopup.activeSelf);
		Assert.False(ui.mainOverlay.activeSelf);
		// A logout found while loading restarts the game after that (RunHistory.LateInit): the menu stays hidden.
		ui.Reset();
		Assert.False(ui.mainOverlay.activeSelf);
		Assert.True(ui.registerPane.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void TheRulesPopupClosesThroughItsButtons()
	{
		User.Set("7", "GRACZ", string.Empty);
		UIControl ui = NewUI();
		// The back key does nothing there, so only the buttons close it.
		ui.ShowAcceptEULAPopup();
		Assert.True(ui.fbAcceptEULAPopup.gameObject.activeSelf);
		Press(ui, "CloseEULAAction");
		Assert.False(ui.fbAcceptEULAPopup.gameObject.activeSelf);
		Assert.Empty(HardwareBackHandler.backStack);

		// Accepting closes it as the Facebook login starts, which answers at once (here, with no account, a failure).
		int answers = 0;
		EventExtensions.EventDelegate success = () => answers++;
		EventExtensions.EventDelegate<string> failure = reason => answers++;
		FBConnection.SuccessEvent += success;
		FBConnection.FailEvent += failure;
		try {
			ui.ShowAcceptEULAPopup();
			Press(ui, "AcceptEULAAction");
			Assert.False(ui.fbAcceptEULAPopup.gameObject.activeSelf);
			Assert.DoesNotContain(ui.fbAcceptEULAPopup, HardwareBackHandler.backStack);
			Assert.Equal(1, answers);
			Assert.Empty(Host.exceptions);
		} finally {
			FBConnection.SuccessEvent -= success;
			FBConnection.FailEvent -= failure;
		}
	}

	[Fact]
	public void AFailedFacebookSignInAtGameOverLeavesTheBackKeyToTheGame()
	{
		// A contest is on and the player has no Facebook account: the game-over pane asks to connect one.
		server.SetCompetition(1, "KONKURS", "Najdłuższy bieg wygrywa.", "http://example.invalid/konkurs", "http://example.invalid/nagroda.png");
		UIControl ui = Menu(true);
		Session.StartRun();
		Session.Crash();
		Assert.True(ui.fbAskConnectPopup.gameObject.activeSelf);

		// The sign-in fails: the popup and the registration pane (which always listens) both show the error, and
		// one OK closes it. The popup closed, the back key goes to the menu.
		Session.Press(ui.fbAskConnectPopup, "ReconnectAction");
		Assert.True(ui.errorOverlay.gameObject.activeSelf);
		Session.Press(ui.errorOverlay, "ConfirmAction");
		Session.Press(ui.fbAskConnectPopup, "CloseAction");
		Session.Back();
		Assert.True(ui.mainMenu.gameObject.activeSelf);
		Assert.Empty(Host.exceptions);
	}
}
