using System;
using UnityEngine;
using Xunit;

// Network errors in the whole scene, as the start plays it: each ends with the loading hidden and an
// error shown, so the player is never left stuck.
public class NetworkErrorTests : SceneTest
{
	public NetworkErrorTests()
	{
		Environment.SetEnvironmentVariable("GAME_FB_ACCOUNT", "42;gracz@example.com");
	}

	// "loading" while the loading overlay is up, then the error overlay's text on one line.
	static string Shown(UIControl ui)
	{
		return (ui.loadingOverlay.gameObject.activeSelf ? "loading " : "")
			+ (ui.errorOverlay.gameObject.activeSelf ? ui.errorOverlay.errorMessageDisplay.Text.Replace('\n', ' ') : "");
	}

	[Fact]
	public void TheShopTheCodesTheRankingsAndTheFacebookReconnectEndANetworkErrorWithAnError()
	{
		// Registered, with Facebook for the code pane's keyboard; then the server is gone.
		Session.Load(3);
		Session.Register("GRACZ");
		Session.CloseComic();
		UIControl ui = Scene.ui;
		Session.Press(ui.mainMenu, "CodeRedeemAction");
		Session.Press(ui.codeRedeemPane, "ShowAcceptEULAPopup");
		Session.Press(ui.fbAcceptEULAPopup, "AcceptEULAAction");
		Assert.True(User.HasFB());
		server.Stop();
		string noNet = "POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM";

		Session.Press(ui.codeRedeemPane, "InputAction");
		Session.Type("LATO2024");
		Assert.Equal(noNet, Shown(ui));
		Session.Press(ui.errorOverlay, "ConfirmAction");
		Session.Press(ui.codeRedeemPane, "BackAction");

		Session.Press(ui.mainMenu, "ShopAction");
		Session.Press(ui.shopPane.GetComponentInChildren<NormalPowerupItem>(), "ClickedAction");
		Assert.Equal(noNet, Shown(ui));
		Session.Press(ui.errorOverlay, "ConfirmAction");

		// The rankings' request stalls: 10 s pass before its reply is read (one long frame here, as the
		// frames wait for replies).
		ui.gameObject.SendMessage("RankingsAction");
		Host.Frame(10.5f);
		Assert.False(ui.rankingPane.loadingLabel.activeSelf);
		Assert.True(ui.rankingPane.errorLabel.activeSelf);

		// Facebook's reconnect signs in, but the new token cannot be sent.
		FBProblemPopup.Toggle(true);
		Session.Press(ui.fbProblemPopup, "ReconnectAction");
		Assert.Equal("WYSTĄPIŁ BŁĄD. SPRÓBUJ PÓŹNIEJ", Shown(ui));
		Assert.Empty(Host.exceptions);
	}
}
