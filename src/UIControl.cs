using UnityEngine;

// The UI hub (GameController's ui, UIControl.instance): it holds the panes, popups and HUD parts
// of the UI scene and passes the game's requests on to them; the buttons' actions reach it by name.
public class UIControl : MonoBehaviour {
	
	public static UIControl instance;
	
	private GameController controller;
	
	//main menu
	public MainPane mainMenu;
	// The main screen's parts around the menu buttons, hidden with them during a run.
	public GameObject mainOverlay;
	public InfoPane infoPane;
	public Comic comic;
	
	//menu panes
	public ShopPane shopPane;
	public RankingPane rankingPane;
	public StatsPane statsPane;
	public SettingsPane settingsPane;
	public CodeRedeemPane codeRedeemPane;
	public ContestMenuPane contestMenuPane;
	public RegisterPane registerPane;
	
	//run HUD
	public GameObject hud;
	public GameObject pauseButton;
	public ShadowedTextMesh coinCountDisplay;
	public ShadowedTextMesh diamondCountDisplay;
	public ShadowedTextMesh distanceDisplay;
	public ShadowedTextMesh goldCapCountDisplay;
	public ShadowedTextMesh platinumCapCountDisplay;
	public LevelIndicator levelIndicator;
	public PowerupDisplay powerupDisplay;
	public PowerDisplay powerDisplay;
	public SuperJumpButton superJumpButton;
	public TutorialArrow tutorialArrow;
	public Countdown countdown;
	
	//run popups
	public PopupTutorial popupBridgesTutorial;
	public PopupTutorial popupKiteTutorial;
	public RecordPopup recordPopup;
	public MinigameCoinsPopup minigameCoinsPopup;
	public AchievPopup achievPopup;
	
	//run panes
	public PausePane pausePane;
	public GameOverPane gameOverPane;
	public GoldPlatinumSummaryPane goldPlatinumSummaryPane;
	
	//continue prompt
	public GameObject bailoutPrompt;
	public ShadowedTextMesh bailoutCostDisplay;
	// Seconds the prompt waits for an answer before the run ends.
	public float bailoutTime = 3f;
	
	//overlays and popups
	public LoadingOverlay loadingOverlay;
	public SuccessOverlay successOverlay;
	public ErrorOverlay errorOverlay;
	public ForcedUpdatePopup forcedUpdatePopup;
	public FBProblemPopup fbProblemPopup;
	public FBAskConnectPopup fbAskConnectPopup;
	public FBAcceptEULAPopup fbAcceptEULAPopup;
	
	// Called from GameController.Awake, after Global.Init has loaded the player's data.
	public void Init(GameController control) {
		instance = this;
		controller = control;
		
		loadingOverlay.Init();
		successOverlay.Init();
		errorOverlay.Init();
		fbProblemPopup.Init();
		forcedUpdatePopup.Init();
		// RegisterPane initialises it again after a registration, but every run start needs its
		// instance (GameController.Run), registered player or not.
		fbAskConnectPopup.Init();
		
		countdown.Init();
		levelIndicator.Init();
		powerupDisplay.Init();
		powerDisplay.Init();
		recordPopup.Init();
		
		// The pane handles the answers of every registration, also those started outside it (a
		// Facebook login elsewhere).
		registerPane.Init();
		LogoutRequestor.LogoutSuccessfulEvent += LoggedOut;
		
		// The UI starts as it is between runs; a player without an account registers first.
		Reset();
		if(!User.IsRegistered()) {
			ShowRegisterPane();
		}
	}
	
	void OnDestroy() {
		LogoutRequestor.LogoutSuccessfulEvent -= LoggedOut;
	}
	
	// Between runs: HUD values cleared, the run's parts hidden and the main menu shown.
	public void Reset() {
		SetCoinCount(0);
		SetDiamondCount(0);
		SetDistanceCount(0);
		SetGoldCapCount(PlayerInfo.GoldCaps);
		SetPlatinumCapCount(PlayerInfo.PlatinumCaps);
		
		HideBailoutPrompt();
		pausePane.Hide();
		HideGameOverPane();
		
		countdown.Reset();
		tutorialArrow.Hide();
		recordPopup.Stop();
		minigameCoinsPopup.FinishedPlaying();
		powerupDisplay.Reset();
		
		superJumpButton.Toggle(false);
		powerDisplay.Toggle(false);
		levelIndicator.Toggle(false);
		TogglePauseButton(false);
		hud.SetActive(false);
		
		// The menu stays hidden under the registration pane (a logout found while loading opens
		// the pane before the game restarts).
		ToggleMainOverlay(!registerPane.gameObject.activeSelf);
		HardwareBackHandler.Deregister(controller);
	}
	
	// ####################################################################### //
	// HUD
	// ####################################################################### //
	
	public void SetCoinCount(int coins) {
		coinCountDisplay.Text = coins.ToString("n0", Helper.numberFormatter);
	}
	
	public void SetDiamondCount(int diamonds) {
		diamondCountDisplay.Text = diamonds.ToString("n0", Helper.numberFormatter);
	}
	
	public void SetDistanceCount(int distance) {
		distanceDisplay.Text = distance.ToString("n0", Helper.numberFormatter) + "m";
	}
	
	// The cap counts are the player's stored totals; the menu's cap displays follow them too.
	public void SetGoldCapCount(int caps) {
		goldCapCountDisplay.Text = caps.ToString();
		SpecialCapDisplay.Refresh();
	}
	
	public void SetPlatinumCapCount(int caps) {
		platinumCapCountDisplay.Text = caps.ToString();
		SpecialCapDisplay.Refresh();
	}
	
	public void ExperienceGained() {
		levelIndicator.ExperienceGained();
	}
	
	public void SetSuperjumpProgress(float progress) {
		superJumpButton.SetValue(progress);
	}
	
	public void TogglePauseButton(bool enable) {
		pauseButton.SetActive(enable);
	}
	
	// The run is starting: the menu gives way to the HUD for this mode and the countdown plays.
	public void PlayCountdown() {
		ToggleMainOverlay(false);
		hud.SetActive(true);
		levelIndicator.Toggle(true);
		
		// Diamonds are counted only outside Normal mode, and only the Kite mode has the super jump
		// and the power bar.
		diamondCountDisplay.gameObject.SetActive(GameInfo.mode != GameInfo.GameMode.Normal);
		superJumpButton.Toggle(GameInfo.mode == GameInfo.GameMode.Kite);
		powerDisplay.Toggle(GameInfo.mode == GameInfo.GameMode.Kite);
		
		countdown.Play();
		
		// Until the run is over, the back key goes to the game: pause, resume, back to the menu.
		HardwareBackHandler.Register(controller);
	}
	
	public void ShowRecordBeaten(int distance) {
		recordPopup.Play(distance);
	}
	
	public void PopupCoins(int coins) {
		minigameCoinsPopup.Play(coins);
	}
	
	// ####################################################################### //
	// Pause
	// ####################################################################### //
	
	public void PauseAction() {
		if(controller.CanBePaused() && !controller.IsPaused()) {
			controller.PauseGame();
			TogglePauseButton(false);
			
			pausePane.Show(controller.CoinsCollected, controller.DiamondsCollected, controller.DistanceTravelled,
				Powerups.instance.IsDoublePointsActive());
		}
	}
	
	// The game resumes when the countdown reaches its end, 1.5 s after the pane closes.
	public void ResumeAction() {
		if(pausePane.IsVisible()) {
			pausePane.Hide();
			countdown.Play();
			controller.UnpauseGameAfterCountDown();
		}
	}
	
	// ####################################################################### //
	// Continue prompt and game over
	// ####################################################################### //
	
	// Offers to go on for the given number of extra lives; without enough of them the run ends.
	public void ShowBailoutPrompt(int cost) {
		if(PowerupManager.ExtraLives < cost) {
			controller.FinishRun();
			return;
		}
		
		bailoutCostDisplay.Text = cost.ToString();
		bailoutPrompt.SetActive(true);
		controller.audioControl.PlayBailoutCountdown();
		
		// Unanswered, the prompt gives up by itself.
		this.Reinvoke(GiveUpAction, bailoutTime);
	}
	
	void HideBailoutPrompt() {
		this.CancelInvoke(GiveUpAction);
		
		if(bailoutPrompt.activeSelf) {
			bailoutPrompt.SetActive(false);
			controller.audioControl.StopBailoutCountdown();
		}
	}
	
	void ContinueAction() {
		HideBailoutPrompt();
		controller.Continue();
	}
	
	void GiveUpAction() {
		HideBailoutPrompt();
		controller.FinishRun();
	}
	
	// With showCapSummary set and caps won in the run, the caps summary comes first; it shows
	// the game-over pane when it closes.
	public void ShowGameOverPane(int coins, int diamonds, int distance, int points, int platinum, int gold, bool showCapSummary) {
		if(showCapSummary && (platinum > 0 || gold > 0)) {
			goldPlatinumSummaryPane.Show(this, coins, diamonds, distance, points, platinum, gold);
		}
		else {
			gameOverPane.Show(coins, diamonds, distance, points);
			PopupManager.ChangedLocation(PopupManager.MenuLocation.GameOver);
			// While a contest is on, a player without a Facebook account is asked to connect one.
			if(Global.isCompetitionActive && !User.HasFB()) {
				FBAskConnectPopup.Toggle(true);
			}
		}
	}
	
	public void HideGameOverPane() {
		gameOverPane.Hide();
		goldPlatinumSummaryPane.gameObject.SetActive(false);
	}
	
	// Ends the run (a finished one has its data saved) and the UI returns to the main menu: the
	// game-over pane's menu button, and the paused run's.
	public void BackToMainAction() {
		controller.RestartGame(false);
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
	}
	
	// A new normal run at once (the game-over pane shows the button only after a normal run, since
	// the restart goes back to the normal mode).
	void PlayAgainAction() {
		controller.RestartGame(true);
	}
	
	// ####################################################################### //
	// Menus
	// ####################################################################### //
	
	public void ToggleMainOverlay(bool enable) {
		mainOverlay.SetActive(enable);
		mainMenu.Toggle(enable);
	}
	
	// The shop, rankings, stats, settings and code panes open over the main menu: each one closes
	// itself (back key) and leaves the menu as it was.
	void ShopAction() {
		shopPane.Toggle(true);
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Shop);
	}
	
	void RankingsAction() {
		rankingPane.Show();
	}
	
	void StatsAction() {
		statsPane.Toggle(true);
	}
	
	// Also from the pause pane: during a run the pane hides the account settings.
	void SettingsAction() {
		settingsPane.Toggle(true);
	}
	
	void CodeRedeemAction() {
		codeRedeemPane.Toggle(true);
	}
	
	// The survey button (shown while a survey is available) opens the survey's page.
	void SurveyAction() {
		SurveyManager.OpenSurveyURL();
	}
	
	// The help pages take the menu's place until InfoCloseAction.
	void InfoAction() {
		mainMenu.Toggle(false);
		infoPane.Toggle(true);
	}
	
	public void InfoCloseAction() {
		infoPane.Toggle(false);
		mainMenu.Toggle(true);
	}
	
	// The contest menu hides the main menu itself and shows it again when it closes.
	void ContestAction() {
		contestMenuPane.Toggle(true);
	}
	
	void BridgesAction() {
		StartContest(GameInfo.GameMode.Bridges);
	}
	
	void KiteAction() {
		StartContest(GameInfo.GameMode.Kite);
	}
	
	// The price of a contest entry, in the mode's caps (gold for Bridges, platinum for Kite).
	const int contestEntryCaps = 1;
	
	// The run starts in the contest's mode (its tutorial popup first, the first time, with the
	// menu hidden); the mode goes back to normal when the run ends (GameController.Reset). Entry
	// costs the mode's caps, reported to the server, except during a free-entry event for all
	// contests or for this one; with too few caps no run starts.
	void StartContest(GameInfo.GameMode mode) {
		bool kite = mode == GameInfo.GameMode.Kite;
		if(!SpecialEvents.IsEventActive(SpecialEvents.EventType.FreeMinigameEntry)
		   && !SpecialEvents.IsEventActive(kite ? SpecialEvents.EventType.FreeKiteEntry : SpecialEvents.EventType.FreeBridgeEntry)) {
			int platinum = kite ? contestEntryCaps : 0, gold = kite ? 0 : contestEntryCaps;
			if(PlayerInfo.PlatinumCaps < platinum || PlayerInfo.GoldCaps < gold) {
				ErrorOverlay.Show("NIE MASZ WYSTARCZAJĄCEJ ILOŚCI KAPSLI");
				return;
			}
			PlayerInfo.PlatinumCaps -= platinum;
			PlayerInfo.GoldCaps -= gold;
			SetPlatinumCapCount(PlayerInfo.PlatinumCaps);
			SetGoldCapCount(PlayerInfo.GoldCaps);
			GPCapManager.TrySending(platinum, gold);
		}
		GameInfo.mode = mode;
		contestMenuPane.Toggle(false);
		mainMenu.Toggle(false);
		controller.StartGame();
	}
	
	// ####################################################################### //
	// Registration
	// ####################################################################### //
	
	// The pane takes the whole screen and cannot be left with the back key; it shows the menu
	// again when the registration succeeds.
	void ShowRegisterPane() {
		ToggleMainOverlay(false);
		registerPane.Toggle(true);
	}
	
	// The account's data is gone (logout in the settings, or the server's when this install is no
	// longer the account's): the settings pane closes, the player registers again and is told
	// about the logout.
	void LoggedOut() {
		settingsPane.Toggle(false);
		ShowRegisterPane();
		registerPane.forceLoggedOutPopup.SetActive(true);
	}
	
	// The intro comic is shown once.
	public void ShowComic() {
		comic.Play();
		
		PlayerInfo.comicShown = true;
		PlayerInfo.Save();
	}
	
	// Asked before a share needs a Facebook account: accepting the rules starts the login, whose
	// answer the registration pane takes (and the share waits for it); the back key does nothing.
	public void ShowAcceptEULAPopup() {
		fbAcceptEULAPopup.Toggle(true);
	}
	
	void AcceptEULAAction() {
		fbAcceptEULAPopup.Toggle(false);
		FBConnection.Login(true);
	}
	
	void CloseEULAAction() {
		fbAcceptEULAPopup.Toggle(false);
	}
}
