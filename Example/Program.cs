// Stands in for the host program (the engine's player): it starts the game server stand-in with a
// little data of its own, points the game at it, loads the scene and plays a short scripted
// session, printing what the game shows after each step.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static int Main()
	{
		GameServer server = new GameServer();
		server.AddCode("LATO2024", 10);
		server.AddShopItem((int)ShopItemID.DoublePoints, 5, 1);
		server.AddPopup((int)PopupManager.MenuLocation.Main, (int)PopupData.Type.Happy, "WITAJ!", "Zbieraj gwiazdki i diamenty.");
		server.AddBanner("http://example.invalid/baner.png");
		server.CodeFormLink = "http://example.invalid/formularz";
		server.CodeFormText = "Wpisz kod w formularzu\nna naszej stronie.";
		server.SetCompetition(1, "KONKURS", "Najdłuższy bieg wygrywa.", "http://example.invalid/konkurs", "http://example.invalid/nagroda.png");
		// The server's clock (the game's trusted time) says a day of the game's event list when the
		// bridges contest is free to enter (SpecialEventList: FreeBridgeEntry, 16 June 2016, 12-18 h).
		server.Now = new DateTime(2016, 6, 16, 15, 0, 0, DateTimeKind.Utc);
		server.Start();
		// The game's hosts lead to the server here; the saved data goes to a fresh folder; Facebook
		// signs in this account.
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		if(string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_DATA_PATH"))) {
			Environment.SetEnvironmentVariable("GAME_DATA_PATH", Path.Combine(Path.GetTempPath(), "game-example-" + Guid.NewGuid().ToString("N")));
		}
		Environment.SetEnvironmentVariable("GAME_FB_ACCOUNT", "100200300;gracz@example.invalid");

		UIControl ui = null;
		Step("start", () => { Session.Load(7); ui = Scene.ui; });
		Step("register (nick, keyboard)", () => Session.Register("BIEGACZ"));
		Step("comic played, touch", Session.CloseComic);
		Step("tap: run 1", Session.StartRun);
		for(Direction? way; (way = Session.TutorialStep()) != null;) {
			Step("tutorial: swipe " + way, () => {});
		}
		Step("run 10 s", () => Session.Run(10f));
		Step("pause button", () => Session.Press(ui.pauseButton.transform, "PauseAction"));
		Step("resume, countdown", () => { Session.Press(ui.pausePane, "ResumeAction"); Session.Run(1f); });
		Step("swipe right", () => Session.Swipe(Direction.Right));
		Step("swipe down", () => Session.Swipe(Direction.Backward));
		Step("run 5 s", () => Session.Run(5f));
		Crash("run into an obstacle");
		Step("menu button", () => Session.Press(ui.gameOverPane, "BackToMainAction"));
		Step("close popup", () => Session.Press(Popup.instance, "CloseAction"));
		Step("shop", () => Session.Press(ui.mainMenu, "ShopAction"));
		Step("buy a life (coins)", () => Session.Press(ui.shopPane.GetComponentInChildren<LifePowerupItem>(), "ClickedAction"));
		Step("back key", Session.Back);
		Step("codes", () => Session.Press(ui.mainMenu, "CodeRedeemAction"));
		Step("connect Facebook", () => Session.Press(ui.codeRedeemPane, "ShowAcceptEULAPopup"));
		Step("accept the rules", () => Session.Press(ui.fbAcceptEULAPopup, "AcceptEULAAction"));
		Step("type the code", () => { Session.Press(ui.codeRedeemPane, "InputAction"); Session.Type("LATO2024"); });
		Step("ok, back", () => { Session.Press(ui.successOverlay, "HideAction"); Session.Press(ui.codeRedeemPane, "BackAction"); });
		Step("shop: buy double points", () => {
			Session.Press(ui.mainMenu, "ShopAction");
			Session.Press(ui.shopPane.GetComponentInChildren<NormalPowerupItem>(), "ClickedAction");
		});
		Step("back key, rankings", () => { Session.Back(); Session.Press(ui.mainMenu, "RankingsAction"); });
		Step("back key", Session.Back);
		Step("tap: run 2", Session.StartRun);
		Crash("run into an obstacle");
		Step("continue (a life)", () => Session.Press(ui.bailoutPrompt.transform, "ContinueAction"));
		Step("run 5 s", () => Session.Run(5f));
		Crash("run into an obstacle");
		Step("play again", () => Session.Press(ui.gameOverPane, "PlayAgainAction"));
		Crash("run into an obstacle");
		Step("menu button", () => Session.Press(ui.gameOverPane, "BackToMainAction"));
		Step("contests", () => Session.Press(ui.mainMenu, "ContestAction"));
		Step("bridges", () => Session.Press(ui.contestMenuPane, "BridgesAction"));
		Step("close its tutorial", () => Session.Press(ui.popupBridgesTutorial, "Close"));
		Step("run 5 s", () => Session.Run(5f));
		Crash("run into the water");
		Step("menu button", () => Session.Press(ui.gameOverPane, "BackToMainAction"));
		Step("back key: quit", Session.Back);

		// A run that won caps shows them first; the back key goes on to the game-over pane.
		void Crash(string name)
		{
			Step(name, Session.Crash);
			if(ui.goldPlatinumSummaryPane.gameObject.activeSelf) {
				Step("back key", Session.Back);
			}
		}

		Console.WriteLine("exceptions: " + Host.exceptions.Count);
		foreach(Exception e in Host.exceptions) {
			Console.WriteLine(e);
		}
		server.Stop();
		return Host.exceptions.Count == 0 ? 0 : 1;
	}

	// Takes the step and prints what the game shows then.
	static void Step(string name, Action step)
	{
		step();
		Console.WriteLine(name.PadRight(26) + "| " + Session.Show());
	}
}
