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
		
		// The UI starts as it is between runs.
		Reset();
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
		
		ToggleMainOverlay(true);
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
	
	public void ExperinceGained() {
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
		}
	}
	
	public void HideGameOverPane() {
		gameOverPane.Hide();
		goldPlatinumSummaryPane.gameObject.SetActive(false);
	}
	
	// Ends the finished run (its data is saved) and the UI returns to the main menu.
	public void BackToMainAction() {
		controller.RestartGame(false);
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
	}
	
	// ####################################################################### //
	// Menus
	// ####################################################################### //
	
	public void ToggleMainOverlay(bool enable) {
		mainOverlay.SetActive(enable);
		mainMenu.Toggle(enable);
	}
	
	public void InfoCloseAction() {
		infoPane.Toggle(false);
		mainMenu.Toggle(true);
	}
	
	// The intro comic is shown once.
	public void ShowComic() {
		comic.Play();
		
		PlayerInfo.comicShown = true;
		PlayerInfo.Save();
	}
	
	public void ShowAcceptEULAPopup() {
		fbAcceptEULAPopup.Toggle(true);
	}
}
