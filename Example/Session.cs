// Stands in for the host program: the steps of a scripted session as a player would take them,
// and what the game shows after each (the panes on screen and their texts).
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class Session
{
	// The turn the cap is in (the game tells through TurnRoadSegment.EnteredEvent)
	static TurnRoadSegment turn;
	// Whether the player jumps the obstacles in the cap's lane
	static bool dodging = true;

	// The scene as the engine loads it at the start, with the randomness of the session fixed
	public static void Load(int seed)
	{
		Random.InitState(seed);
		Contacts.Reset();
		turn = null;
		Scene.BuildScene();
		TurnRoadSegment.EnteredEvent -= Entered;
		TurnRoadSegment.EnteredEvent += Entered;
		Player.Wait(0.5f);
	}

	static void Entered(TurnRoadSegment segment)
	{
		turn = segment;
	}

	// The registration pane's nick field opens the keyboard; its done key sends the nick.
	public static void Register(string nick)
	{
		Player.Press(Scene.ui.registerPane, "InputAction");
		Player.Type(nick);
		Player.Wait(0.5f);
	}

	// The intro comic takes a touch once it has played.
	public static void CloseComic()
	{
		Player.Wait(9.5f);
		Player.Tap(Scene.ui.comic.continueButton.GetComponent<Collider>());
	}

	// A tap on the play area starts a run; it goes after the countdown.
	public static void StartRun()
	{
		Player.Tap(Scene.swipeArea);
		Player.Wait(1.6f);
	}

	// Runs until the tutorial shows its arrow, then swipes the way it points; null once the tutorial is over.
	public static Direction? TutorialStep()
	{
		TutorialArrow arrow = Scene.ui.tutorialArrow;
		for(int i = 0; i < 600 && !arrow.gameObject.activeSelf && !PlayerInfo.tutorialCompleted; i++) {
			Player.Wait(Player.dt);
		}
		if(!arrow.gameObject.activeSelf) {
			return null;
		}
		float z = Mathf.Repeat(arrow.transform.localEulerAngles.z, 360f);
		Direction way = z < 45f ? Direction.Forward : z < 135f ? Direction.Left : z < 225f ? Direction.Backward : Direction.Right;
		Player.Swipe(way);
		return way;
	}

	// Plays for a while: turns at the corners the town brings, and jumps the obstacles ahead in
	// the cap's lane while dodging.
	public static void Run(float seconds)
	{
		// (after the countdown of a run that is starting)
		for(int i = 0; i < 90 && !Scene.controller.IsPlaying(); i++) {
			Player.Wait(Player.dt);
		}
		for(float t = 0f; t < seconds && Scene.controller.IsPlaying(); t += Player.dt) {
			if(turn != null && !Scene.cap.IsTurning()) {
				Direction way = turn.CanTurnLeft() ? Direction.Left : Direction.Right;
				turn = null;
				Player.Swipe(way);
			} else if(dodging && !Scene.cap.IsInAir() && ObstacleAhead()) {
				Player.Swipe(Direction.Forward);
			} else {
				Player.Wait(Player.dt);
			}
		}
	}

	// (measured along the obstacle's road, which may still be turning towards the cap after a corner)
	static bool ObstacleAhead()
	{
		Vector3 at = Scene.cap.anchor.position;
		foreach(Collider o in Scene.town.GetComponentsInChildren<Collider>()) {
			if(!o.GetComponent<ObstacleTrigger>() && !o.GetComponent<RoadObstacleTrigger>()) {
				continue;
			}
			Vector3 d = o.transform.InverseTransformPoint(at);
			if(d.z < 0f && d.z > -14f && Mathf.Abs(d.x) < 4f) {
				return true;
			}
		}
		return false;
	}

	// A swipe, then half a second of play (corners taken, obstacles jumped)
	public static void Swipe(Direction way)
	{
		Player.Swipe(way);
		Run(0.5f);
	}

	// Plays on without jumping until the cap hits an obstacle and the run stops. (A run's id is the
	// device clock's second when it ends: on a device a run lasts longer than that, here a second
	// of the clock passes too, so that each run keeps its own id.)
	public static void Crash()
	{
		dodging = false;
		Run(60f);
		dodging = true;
		Player.Wait(1f);
		System.Threading.Thread.Sleep(1000);
	}

	// Presses the button of that action on that part of the screen, and lets the game answer.
	public static void Press(Component within, string action)
	{
		Player.Press(within, action);
		Player.Wait(1f);
	}

	public static void Back()
	{
		Player.Back();
		Player.Wait(0.5f);
	}

	public static void Type(string text)
	{
		Player.Type(text);
		Player.Wait(1f);
	}

	// ---- What the game shows ----

	public static string Show()
	{
		UIControl ui = Scene.ui;
		var shown = new List<string>();
		foreach(var pane in new (string name, Component part)[] {
			("register", ui.registerPane), ("comic", ui.comic), ("menu", ui.mainMenu), ("countdown", ui.countdown),
			("pause", ui.pausePane), ("gameover", ui.gameOverPane), ("caps", ui.goldPlatinumSummaryPane), ("shop", ui.shopPane),
			("ranking", ui.rankingPane), ("codes", ui.codeRedeemPane), ("contests", ui.contestMenuPane),
			("bridges tutorial", ui.popupBridgesTutorial), ("kite tutorial", ui.popupKiteTutorial), ("rules", ui.fbAcceptEULAPopup),
			("loading", ui.loadingOverlay) }) {
			if(pane.part.gameObject.activeInHierarchy) {
				shown.Add(pane.name);
			}
		}
		if(ui.hud.activeInHierarchy) {
			shown.Add("hud: coins " + ui.coinCountDisplay.Text + ", " + ui.distanceDisplay.Text
				+ (ui.diamondCountDisplay.gameObject.activeSelf ? ", diamonds " + ui.diamondCountDisplay.Text : ""));
		}
		if(ui.tutorialArrow.gameObject.activeInHierarchy) {
			shown.Add("arrow " + ui.tutorialArrow.transform.localEulerAngles.z);
		}
		if(ui.bailoutPrompt.activeInHierarchy) {
			shown.Add("continue for " + ui.bailoutCostDisplay.Text);
		}
		if(ui.gameOverPane.gameObject.activeInHierarchy) {
			GameOverPane pane = ui.gameOverPane;
			shown.Add(pane.coinCollectedLabel.text + " " + Counted(pane.coinsCounter) + ", " + Counted(pane.distanceCounter)
				+ ", points " + Counted(pane.pointsCounter));
		}
		if(ui.successOverlay.gameObject.activeInHierarchy) {
			shown.Add("success \"" + ui.successOverlay.titleDisplay.text + " " + ui.successOverlay.messageDisplay.Text + "\"");
		}
		if(ui.errorOverlay.gameObject.activeInHierarchy) {
			shown.Add("error \"" + ui.errorOverlay.errorMessageDisplay.Text + "\"");
		}
		if(ui.rankingPane.gameObject.activeInHierarchy) {
			shown.AddRange(ui.rankingPane.rollingList.items.Where(i => i.gameObject.activeSelf)
				.Select(i => i.rankDisplay.text + i.nameDisplay.text + " " + i.pointsDisplay.text));
		}
		if(ui.mainMenu.gameObject.activeInHierarchy || ui.shopPane.gameObject.activeInHierarchy) {
			shown.Add("coins " + PlayerInfo.Coins + ", diamonds " + PlayerInfo.Diamonds + ", lives " + PowerupManager.ExtraLives
				+ ", double points " + PowerupManager.DoublePointBoosts);
		}
		if(ui.codeRedeemPane.gameObject.activeInHierarchy) {
			shown.Add(ui.codeRedeemPane.fbConnectedGroup.activeSelf ? "code \"" + string.Concat(ui.codeRedeemPane.letterMeshes.Select(m => m.text)) + "\"" : "connect Facebook");
		}
		if(Popup.instance) {
			shown.Add("popup \"" + Popup.instance.titleDisplay.text + " " + Popup.instance.messageDisplay.Text + "\"");
		}
		return string.Join("; ", shown).Replace('\n', ' ');
	}

	// The counter's text on screen (it swaps between two)
	public static string Counted(TextUpCounter counter)
	{
		return (counter.display.gameObject.activeSelf ? counter.display : counter.alternateDisplay).text;
	}
}
