/*
 * Runs one endless-runner session from menu to game over and keeps its counters. Awake wires the
 * subsystems and subscribes to static events. StartGame counts down, waits for any mode tutorial
 * popup, then calls Run after 1.5 s to enter Playing. From then on swipes, turn segments, coins
 * and obstacles drive the State machine (Ready, CountingDown, Playing, Finished). GameOver shows a
 * bailout prompt that leads to Continue or FinishRun. RestartGame then saves the run and calls
 * Reset before the next StartGame.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour, IHardwareBackable
{

	/// <summary>
	/// Set in Awake so other components can reach the running controller without a reference; a
	/// later Awake on another instance would overwrite it.
	/// </summary>
	public static GameController instance;

	public TownBuilder townBuilder;
	public Town town;
	public Cap cap;

	public Transform waterPlane;

	/// <summary>
	/// The turn segment the cap most recently entered; Turn and Continue read its anchors and turn
	/// options.
	/// </summary>
	private TurnRoadSegment currentTurn;
	
	/// <summary>
	/// Copied from currentTurn when a turn segment is entered and cleared once its threshold
	/// passes, so a sideways swipe outside a turn changes lane instead.
	/// </summary>
	private bool canTurnLeft, canTurnRight;
	
	/// <summary>
	/// Set by the first sideways swipe that starts a turn inside a segment; turnDir keeps that
	/// swipe's direction until TurnThresholdReached executes it.
	/// </summary>
	private bool willTurn;
	private Direction turnDir;

	/// <summary>
	/// Used only in Bridges mode: set when an obstacle is hit and cleared when one is exited, so
	/// the cap loses only if it stands on water while not airborne.
	/// </summary>
	private bool isOverWater;

	//gyro steering
	public GameGyroControl gyroControl;
	private bool steeringWithGyro;

	//collectables
	private int coinsCollected, comboCoins;
	/// <summary>
	/// The setter subtracts 95 and XORs with 38 (subtraction binds tighter than ^), and the getter
	/// XORs and adds 95 back, so reads return exactly what was written. Always go through the
	/// property; the raw field never holds the real count.
	/// </summary>
	public int CoinsCollected {get {return (coinsCollected ^ 38) + 95;} set {coinsCollected = 38 ^ value - 95;}}
	private int diamondsCollected;
	/// <summary>
	/// Same stored form as CoinsCollected, with 1337 as the offset and 2565 as the XOR key; read
	/// and write only through the property.
	/// </summary>
	public int DiamondsCollected {get {return (diamondsCollected ^ 2565) + 1337;} set {diamondsCollected = 2565 ^ value - 1337;}}

	/// <summary>
	/// Reads the player's saved total, and writes update that total and this run's counter
	/// together, capped at 15. Example: owned 13, value 14 gives diff 1, so the run count rises by
	/// 1 and the total becomes 14. With owned 14 and value 15 the else branch adds rest 1 and
	/// stores 15. With owned 15, rest is 0 and nothing changes.
	/// </summary>
	public int PlatinumCapsCollected { get { return PlayerInfo.PlatinumCaps; } set { int prevCap = (platinumCapsCollectedThisRun ^ 721077) + 12245589; if(value < 15) { int diff = value - PlayerInfo.PlatinumCaps; prevCap = (platinumCapsCollectedThisRun ^ 721077) + 12245589; platinumCapsCollectedThisRun = 721077 ^ prevCap + diff - 12245589; PlayerInfo.PlatinumCaps = value; } else { int rest = 15 - PlayerInfo.PlatinumCaps; if(rest != 0) { platinumCapsCollectedThisRun = 721077 ^ prevCap + rest - 12245589; PlayerInfo.PlatinumCaps = 15; } } } }
	/// <summary>
	/// Decodes the run counter with the same XOR key and offset the setter above uses.
	/// </summary>
	public int PlatinumCapsCollectedThisRun {get {return (platinumCapsCollectedThisRun ^ 721077) + 12245589;}}
	/// <summary>
	/// Same capped bookkeeping as PlatinumCapsCollected, with its own key and offset for the run
	/// counter.
	/// </summary>
	public int GoldCapsCollected { get { return PlayerInfo.GoldCaps; } set { int prevCap = (goldCapsCollectedThisRun ^ 2645) + 780887; if(value < 15) { int diff = value - PlayerInfo.GoldCaps; goldCapsCollectedThisRun = 2645 ^ prevCap + diff - 780887; PlayerInfo.GoldCaps = value; } else { int rest = 15 - PlayerInfo.GoldCaps; if(rest != 0) { goldCapsCollectedThisRun = 2645 ^ prevCap + rest - 780887; PlayerInfo.GoldCaps = 15; } } } }
	public int GoldCapsCollectedThisRun {get {return (goldCapsCollectedThisRun ^ 2645) + 780887;}}
	/// <summary>
	/// Raw start values chosen so each ...ThisRun getter reads back zero; Reset writes these same
	/// raw values instead of using a setter.
	/// </summary>
	private int platinumCapsCollectedThisRun = -11655906;
	private int goldCapsCollectedThisRun = -778244;

	private int distanceTravelled;
	/// <summary>
	/// Stored as (value + 61) XOR 89 and decoded by XORing and subtracting 61; Awake and Reset zero
	/// it through this setter.
	/// </summary>
	public int DistanceTravelled {get {return (distanceTravelled ^ 89) - 61;} set {distanceTravelled = 89 ^ value + 61;}}
	/// <summary>
	/// Fractional distance not yet counted; AddDistanceTravelled moves whole units from here into
	/// DistanceTravelled.
	/// </summary>
	private float distanceRemainder;

	public Transform coinAttractor;

	//Hurry up! thingy
	private StreetCompletionTimer streetTimer;

	//Run time
	private RunTimer runTimer;
	
	//Item Containers the cap uses
	private CapItemManager capItemManager;

	//Dust behind cap
	public ParticleSystem dust;

	//Gameplay state
	private bool isPaused;
	private bool canBePaused;
	private bool canExit;
	//indicates if the player lost a game while the cap was at a turn
	private bool lostAtTurn;
	
	//records
	private bool recordBeaten;
	
	//continue attempts
	private int nextContinueCost = 1;
	/// <summary>
	/// Encoded like the other counters. Awake and Reset set it to 1 through the property, and
	/// Continue doubles it after each purchase.
	/// </summary>
	private int NextContinueCost {get {return (nextContinueCost ^ 45) - 13;} set {nextContinueCost = 45 ^ value + 13;}}

	private RunData currentRunData;
	private List<int> unlockedAchievementIds = new List<int>();

	//GFX
	private CoinRotator coinRotator;
	public PowerLevelupEffect levelUpEffect;
	public STouchSCamController minigameTouchControl;
	/// <summary>
	/// Records whether minigame touch control was on when play stopped, so UnpauseGame and Continue
	/// can restore that exact state.
	/// </summary>
	private bool wasMinigameTouchActiveWhenPaused;
	//Minigames
	public LetterMinigame letterMinigame;
	public WordMinigame wordMinigame;
	public BridgesMinigame bridgesMinigame;
	public KitesurfingMinigame kitesurfingMinigame;
	/// <summary>
	/// When set, the next Turn builds a word-minigame street, or a diamond street in Bridges mode,
	/// instead of a normal one.
	/// </summary>
	private bool shouldBuildMinigameStreetNext;
	public OrderMinigame orderMinigame;
	public bool orderMinigameActive;

	//Audio
	public AudioControl audioControl;

	//UI
	public UIControl ui;

	//run details
	private int slidesInRun;
	private int jumpsInRun;
	private int minigamesWon;

	//Tutorial variables
	private bool tutorialCanTurnLeft;
	private bool tutorialCanTurnRight;
	private bool tutorialCanJump;
	private bool tutorialCanSlide;

	/// <summary>
	/// 0 before the tutorial; SwitchToTutorialStep moves it through 1 to 10, and TutorialSwipeFired
	/// compares it to decide which swipe advances.
	/// </summary>
	private int currentTutorialStep;
	//Tutorial colliders to turn on for the tutorial
	public Collider[] tutorialColliders;
	
	//Powers
	private Powerups powerups;

	private bool godMode;
	public bool IsPaused () {
		return isPaused;
	}

	public bool LostAtTurn {
		get {
			return lostAtTurn;
		}
	}

	//game state
	private enum State {
		Ready,
		CountingDown,
		Playing,
		Finished
	}
	
	private State currentState = State.Ready;
	
	/// <summary>
	/// Toggles godMode; IsInvulnerable ORs it in, so obstacles and road ends are then ignored.
	/// </summary>
	public void SwitchGodMode() {
		godMode ^= true;
	}
	
	/// <summary>
	/// Global.Init runs before anything else and instance is set before the subsystems' Init calls,
	/// which receive this controller. The counters are zeroed through their setters so the backing
	/// fields hold encoded zeros.
	/// </summary>
	void Awake()
	{
		Global.Init();
		instance = this;

		townBuilder.Init(town);
		ui.Init(this);
		gyroControl.Init(this);
		town.Init(this);
		streetTimer = GetComponentInChildren<StreetCompletionTimer>();
		streetTimer.Init(this);
		runTimer = GetComponentInChildren<RunTimer>();
		runTimer.Init(this);
		
		letterMinigame.Init(this);
		wordMinigame.Init(this);
		orderMinigame.Init(this);
		bridgesMinigame.Init(this);

		capItemManager = GetComponentInChildren<CapItemManager>();
		capItemManager.CreateItems();

		coinRotator = GetComponentInChildren<CoinRotator>();

		powerups = GetComponentInChildren<Powerups>();
		powerups.Init(cap, town);

		// Resets the time scale to normal speed in case a previous scene left it changed.
		Time.timeScale = 1;
		
		DistanceTravelled = 0;
		CoinsCollected = 0;
		DiamondsCollected = 0;

		NextContinueCost = 1;
		
		RegisterForEvents();
	}

	void OnDestroy()
	{
		UnregisterFromEvents();
	}

	/// <summary>
	/// Reads the steering option and builds a first street before any run starts; StartGame later
	/// resets the builder to drop it.
	/// </summary>
	void Start()
	{
		steeringWithGyro = Options.SteeringWithGyro;
		townBuilder.BuildFirstStreet();

		// Forces a garbage collection after building, before play begins.
		System.GC.Collect();
		
		Global.LateInit();
	}

	/// <summary>
	/// Enters CountingDown, so swipes are ignored as taps and SwipeFired does nothing until Run
	/// sets Playing. Normal mode skips straight to the countdown.
	/// </summary>
	public void StartGame() {
		//reset the swipe cooldown bar in the UI
		ui.superJumpButton.Reset();
		
		//reset the townBuilder to get rid of garbage that was generated for the menu
		townBuilder.Reset();

		//start countdown to start the run
		currentState = State.CountingDown;
		//proceed directly in normal mode
		if(GameInfo.mode == GameInfo.GameMode.Normal) {
			TutorialPopupClosed();
		} else {
			StartCoroutine(WaitForTutorialPopupClose());
		}
	}

	/// <summary>
	/// Shows the Bridges or Kite tutorial popup only when it reports it should be shown, then polls
	/// once per frame until both popups are inactive.
	/// </summary>
	IEnumerator WaitForTutorialPopupClose() {
		//show the tutorial popup for the special modes when started
		//for the first time
		if(GameInfo.mode == GameInfo.GameMode.Bridges && ui.popupBridgesTutorial.ShouldShow()) {
			ui.popupBridgesTutorial.Toggle(true);
		} else if(GameInfo.mode == GameInfo.GameMode.Kite && ui.popupKiteTutorial.ShouldShow()) {
			ui.popupKiteTutorial.Toggle(true);
		}
		//wait for the tutorial to close
		while(ui.popupBridgesTutorial.isActiveAndEnabled || ui.popupKiteTutorial.isActiveAndEnabled) {
			yield return null;
		}
		TutorialPopupClosed();
	}

	/// <summary>
	/// Starts the UI countdown, moves the water plane for the mode, and primes kite animations. Run
	/// is scheduled 1.5 s later, when the countdown reaches 1.
	/// </summary>
	void TutorialPopupClosed() {
		ui.PlayCountdown();
		waterPlane.position = GameInfo.mode == GameInfo.GameMode.Bridges ?
			GameParams.waterPlanePositionBridges : GameParams.waterPlanePositionNormal;
		cap.ChangeKiteModeAnimations(GameInfo.mode == GameInfo.GameMode.Kite);
		if(GameInfo.mode == GameInfo.GameMode.Kite) {
			cap.PrestartKite();
		}
		this.Invoke(Run, 1.5f);//wait until countdown is at 1
	}

	/// <summary>
	/// Switches to Playing and starts every moving part: town, cap, music, optional gyro, timers
	/// and coin rotation. The per-run counters are zeroed here instead of in Reset.
	/// </summary>
	void Run() {
		FBAskConnectPopup.instance.Reinitialize();

		if(GameInfo.mode == GameInfo.GameMode.Kite) {
			kitesurfingMinigame.StartMinigame();
		}

		//change state
		currentState = State.Playing;
		
		//start the town moving
		town.Run();
		//start the cap moving
		cap.Run();
		//play BGM
		audioControl.PlayBGM();
		//begin the gyro
		if(steeringWithGyro) {
			gyroControl.StartGyro();
		}

		//start the street timer
		streetTimer.Restart();
		runTimer.Run();

		ui.TogglePauseButton(true);
		
		slidesInRun = 0;
		jumpsInRun = 0;
		minigamesWon = 0;
		// Each run collects its unlocked achievement ids in a new list, later passed to RunData.
		unlockedAchievementIds = new List<int>();
		
		//start rotating coins
		coinRotator.Run();
		
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Game);

		//start checking for record
		StartCheckingForRecord();

		//and the dust
		dust.Play();

		canBePaused = true;

		letterMinigame.StartNewPhrase();

		// A first-time player gets the scripted tutorial instead of powerups and the builder's
		// normal run start.
		if(!PlayerInfo.tutorialCompleted) {
			TutorialStart();
		} else {
			powerups.StartRun();
			townBuilder.RunStarted();
			ui.powerupDisplay.RunStarted();
		}
		// Errors stay suppressed only while play is live; GameOver, PauseGame and Reset turn this
		// back off.
		ErrorOverlay.suppressErrors = true;
	}
	
	/// <summary>
	/// Polls CheckForRecord once per second after a 1 s delay. It is skipped when no record exists
	/// yet (RecordDistance 0) or when it was already beaten this run.
	/// </summary>
	void StartCheckingForRecord()
	{
		if(Stats.RecordDistance != 0 && !recordBeaten) {
			this.InvokeRepeating(CheckForRecord, 1, 1);
		}
	}
	
	/// <summary>
	/// Repeats the achievement check every 5 s after a 2 s delay.
	/// </summary>
	void StartCheckingForAchievs() {
		this.InvokeRepeating(CheckForAchievs, 2, 5);
	}
	
	/// <summary>
	/// Saves pending run data first; it was already saved and nulled if auto-post was on. Reset
	/// runs before StartGame so the new run begins from clean state.
	/// </summary>
	public void RestartGame(bool startNew) {
		SaveRunData();
		
		ui.HideGameOverPane();
		Reset();
		
		System.GC.Collect();
		
		if(startNew) {
			StartGame();
		}
	}

	/// <summary>
	/// After a finished run this restarts immediately; otherwise it only returns to Ready, where
	/// the next tap starts a game.
	/// </summary>
	public void SetReady() {
		if(currentState == State.Finished) {
			RestartGame(true);
		} else {
			currentState = State.Ready;
		}
	}

	//Handling swipes that player wants to do
	public void SwipeFired(Direction direction)
	{
		// Outside Playing any swipe acts as a tap, so a swipe in Ready starts the game. Jumps and
		// slides count only when the cap accepts them. Sideways swipes turn while a turn is
		// allowed; otherwise they change lane, unless the gyro owns lateral movement.
		if(currentState == State.Playing) {
			audioControl.PlaySwipe();
			switch(direction) {
			case Direction.Forward:
				//jump
				if(cap.Jump()) {
					jumpsInRun++;
				}
				break;
			case Direction.Backward:
				//slide
				if(cap.Slide()) {
					slidesInRun++;
				}
				break;
			case Direction.Left:
				if(canTurnLeft) {
					StartTurning(direction);
				} else if(!steeringWithGyro) {
					cap.ChangeLane(Side.Left);
				}
				break;
			case Direction.Right:
				if(canTurnRight) {
					StartTurning(direction);
				} else if(!steeringWithGyro) {
					cap.ChangeLane(Side.Right);
				}
				break;
			}
		} else {
			
			Tapped();
		}
	}

	/// <summary>
	/// Only Ready reacts; taps during the countdown, play or game over do nothing here.
	/// </summary>
	public void Tapped() {
		if(currentState == State.Ready) {
			StartGame();
		}
	}


	//Turning functions
	void StartTurning(Direction direction)
	{
		// Only the first turn swipe per segment counts; later swipes cannot change turnDir until
		// TurnSegmentEntered or TurnThresholdReached clears willTurn.
		if(!willTurn) {
			cap.Turn(direction);
			turnDir = direction;
			willTurn = true;
		}
	}
	
	/// <summary>
	/// Entering a segment clears any pending turn and loads which sides this intersection allows.
	/// </summary>
	void TurnSegmentEntered(TurnRoadSegment turnSegment) {
		//update state variables on TurnChecker
		currentTurn = turnSegment;
		
		willTurn = false;
		
		canTurnLeft = currentTurn.CanTurnLeft();
		canTurnRight = currentTurn.CanTurnRight();
	}

	/// <summary>
	/// Once the cap has left the final turn segment, the previous street is cleaned up.
	/// </summary>
	void FinalTurnSegmentExited() {
		townBuilder.CleanupLastStreet();
	}

	/// <summary>
	/// Fires at the point of no return. A planned turn is executed. On a final (dead-end) turn
	/// without a plan, an invulnerable cap turns automatically, left if allowed, else right; a
	/// vulnerable one hits the road end. On a non-final turn the cap simply goes straight.
	/// </summary>
	void TurnThresholdReached() {
		//true if the cap is planning to turn at this threshold
		if(willTurn) {
			Turn();
		} else {
			if(currentTurn.IsFinal()) {
				if(IsInvulnerable()) {
					if(canTurnLeft) {
						turnDir = Direction.Left;
					} else {
						turnDir = Direction.Right;
					}
					Turn();
				} else {
					RoadEndHit();
				}
			}
		}
		
		// Closing the turn window here makes later sideways swipes fall back to lane changes.
		canTurnLeft = false;
		canTurnRight = false;
		
		willTurn = false;
	}

	
	/// <summary>
	/// FinishTurn and ChangeDirection run before the next street is built from the turn's anchor in
	/// turnDir. A pending minigame replaces the random-length street: a diamond street in Bridges
	/// mode, otherwise a word-minigame street at 0.7 town speed.
	/// </summary>
	void Turn ()
	{
		cap.FinishTurn();
		town.ChangeDirection(turnDir);
		
		CheckForAchievs();
		
		if(!shouldBuildMinigameStreetNext) {
			townBuilder.BuildStreetFrom(currentTurn.GetNextSegmentAnchor(turnDir), GameParams.GetRandomStreetLength());
		} else {
			shouldBuildMinigameStreetNext = false;
			
			if(GameInfo.mode == GameInfo.GameMode.Bridges) {
				townBuilder.BuildDiamondStreet(currentTurn.GetNextSegmentAnchor(turnDir));
			} else {
				wordMinigame.StartNewMinigame();
				cap.SwitchToMinigameMode();
				town.ChangeSpeed(0.7f);
				townBuilder.BuildMinigameStreet(currentTurn.GetNextSegmentAnchor(turnDir), wordMinigame.GetWordGrid(), wordMinigame.GetCorrectWordIndices());
			}
		}
		// Lets the turn segment clean itself up now that the next street exists.
		currentTurn.shouldCleanAfterItself = true;

		// A turn reached while paused, such as during a tutorial stop, restarts the street timer
		// in its paused state so it does not tick.
		if(!isPaused) {
			streetTimer.Restart();
		} else {
			streetTimer.RestartPaused();
		}
	}

	//actions
	public void SuperJump() {
		kitesurfingMinigame.SuperJump();
	}

	public void StopSuperJump() {
		kitesurfingMinigame.SuperJumpEnd();
	}

	//collectables and score handling
	
	void CoinPickedUp(Coin coin)
	{
		// Ignores pickups outside Playing, such as coins touched after game over. Value coins fly
		// to coinAttractor; powerups, letters, minigame coins and caps are removed at once.
		if(currentState == State.Playing) {
			switch(coin.type) {
			case Coin.Type.Normal:
				// Double coins adds 2 per coin instead of 1, and the UI count is refreshed from
				// the decoded total.
				CoinsCollected += powerups.IsDoubleCoinsEnabled() ? 2 : 1;
				ui.SetCoinCount(CoinsCollected);
				
				// The combo is capped at 15, so the sound index passed below ranges from 0 to 14.
				comboCoins++;
				if(comboCoins > 15) {
					comboCoins = 15;
				}
				//reset the combo every so seconds
				this.Reinvoke(ResetCoinCombo, 0.25f);
				//play a sound dependent on the combo
				audioControl.PlayCoinSound(comboCoins-1);
				
				coin.AttractTowards(coinAttractor);

				// Experience per coin is 5 with the level boost, otherwise 1.
				PlayerInfo.AddXP(powerups.IsLevelBoostActive() ? 5 : 1);
				ui.ExperienceGained();
				break;
				
			case Coin.Type.Diamond:
				// Multipliers stack: double coins gives 2, then a triple-diamond event triples it
				// or a double-diamond event doubles it. Example: double coins with the triple
				// event gives 6 diamonds per pickup; the two events never both apply.
				int mul = powerups.IsDoubleCoinsEnabled() ? 2 : 1;
				if(SpecialEvents.IsEventActive(SpecialEvents.EventType.TripleDiamonds)) {
					mul *= 3;
				} else if(SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleDiamonds)) {
					mul *= 2;
				}
				
				coin.AttractTowards(coinAttractor);
				DiamondsCollected += mul;
				ui.SetDiamondCount(DiamondsCollected);
				break;

			case Coin.Type.Rocket:
				//no need for the coin attraction, powerup will collect
				//all of them
				coin.Remove();
				powerups.PickedUpRocket();
				break;
			case Coin.Type.Magnet:
				//no need for the coin attraction, powerup will collect
				//all of them
				coin.Remove();
				powerups.PickedUpMagnet();
				break;
			case Coin.Type.DoubleCoins:
				coin.Remove();
				powerups.PickedUpDoubleCoins();
				//no need for the coin attraction, powerup will collect
				//all of them
				break;
			case Coin.Type.Letter:
				coin.Remove();
				//no need for the coin attraction, minigame will collect
				//all of them
				PickedUpLetter();
				break;
			case Coin.Type.Minigame:
				coin.Remove();
				//minigame opens, coins don't need to fly
				MinigameCoinPickedUp();
				break;
			case Coin.Type.PlatinumCap:
				coin.Remove();
				PlatinumCapPickedUp();
				break;
			case Coin.Type.GoldCap:
				coin.Remove();
				GoldCapPickedUp();
				break;
			}
		}
	}

	/// <summary>
	/// Invoked after a pickup pause, so the next coin plays the lowest combo sound again.
	/// </summary>
	private void ResetCoinCombo() {
		comboCoins = 0;
	}
	
	/// <summary>
	/// Loses the run only when the cap is over water and grounded; ObstacleHit and
	/// HandleObstacleExitedEvent call it, so a jump over the gap survives.
	/// </summary>
	public void CheckBridgeGameOver() {
		if(isOverWater && !cap.IsInAir()) {
			CouldntEvadeObstacleHit(cap.trInFront, false, GroundOverride.Water);
		}
	}
	
	/// <summary>
	/// Invulnerability skips everything. In Bridges mode every hit only marks the cap as over
	/// water. Otherwise an evadable obstacle is dodged if the cap is more than 4 units to either
	/// side. Example: cap x 6, obstacle x 1 gives deltaX 5, so the cap evades right; deltaX 3
	/// counts as a collision.
	/// </summary>
	void ObstacleHit(Obstacle obstacle, bool frontObstacle)
	{
		//if cap is invulnerable (ultra speed)
		if(!this.IsInvulnerable()) {
			if(GameInfo.mode == GameInfo.GameMode.Bridges) {
				isOverWater = true;
				CheckBridgeGameOver();
			} else if(obstacle.canBeEvaded) {
				//can the player evade the obstacle
				float deltaX = cap.anchor.position.x - obstacle.transform.position.x;

				if(deltaX > 4f) {
					audioControl.PlayBump();
					cap.Evade(Side.Right);
				} else if(deltaX < -4f) {
					audioControl.PlayBump();
					cap.Evade(Side.Left);
				} else {
					CouldntEvadeObstacleHit(obstacle.hitAnimPlayPoint, frontObstacle, GroundOverride.None);
				}
				
			} else {
				CouldntEvadeObstacleHit(obstacle.hitAnimPlayPoint, frontObstacle, obstacle.groundOverride);
			}
		}
	}

	/// <summary>
	/// Ends the run with the water landing animation at the cap's own position.
	/// </summary>
	public void Drown() {
		CouldntEvadeObstacleHit(cap.transform, false, GroundOverride.Water);
	}

	/// <summary>
	/// The Finished check keeps repeated hits in one frame from running GameOver twice. front
	/// chooses between the hit and the trip animation.
	/// </summary>
	void CouldntEvadeObstacleHit(Transform animPlayPoint, bool front = true, GroundOverride groundAtLoss = GroundOverride.None) {
		if(currentState != State.Finished) {
			if(front) {
				cap.PlayObstacleHit(animPlayPoint, groundAtLoss);
			} else {
				cap.PlayObstacleTrip(animPlayPoint, groundAtLoss);
			}
			GameOver();
		}
	}
	
	/// <summary>
	/// Same as CouldntEvadeObstacleHit but also respects invulnerability, and it always uses normal
	/// ground.
	/// </summary>
	void RoadObstacleHit (Transform playAnimPoint, bool front) {
		if(!this.IsInvulnerable() && currentState != State.Finished) {
			if(front) {
				cap.PlayObstacleHit(playAnimPoint, GroundOverride.None);
			} else {
				cap.PlayObstacleTrip(playAnimPoint, GroundOverride.None);
			}
			GameOver();
		}
	}

	/// <summary>
	/// Enters Finished at once, which blocks further hits and swipes, then waits 0.1 s before
	/// running the full GameOver.
	/// </summary>
	void RoadEndHit () {
		if(!this.IsInvulnerable()) {
			lostAtTurn = true;
			cap.PlayRoadEnd();
			currentState = State.Finished;
			gyroControl.StopGyro();
			ui.TogglePauseButton(false);
			//Reinvoke prevents the spam of this method from
			//speeding up the end
			this.Reinvoke(SidewalkReached, 0.1f);
		}
	}
	
	/// <summary>
	/// Checks lostAtTurn again, so the delayed GameOver is skipped if something cleared it
	/// meanwhile.
	/// </summary>
	void SidewalkReached ()
	{
		if(lostAtTurn) {
			GameOver();	
		}
	}

	//Powerups
	public bool IsInvulnerable ()
	{
		// True while a powerup is active, the cap's animation grants it, or godMode is on.
		return powerups.invulnerable || cap.invulnerableFromAnim || godMode;
	}

	//Speed
	public void ChangeTownSpeed(float factor) {
		town.ChangeSpeed(factor);
	}
	
	//Distance
	public void AddDistanceTravelled (float distance)
	{
		// Scales raw movement by 0.15, or by 0.75 while mega start is active, and banks only whole
		// units once the remainder exceeds 1. Example: distance 10 gives 1.5, so 1 is added and
		// 0.5 kept. With mega start it gives 7.5, so 7 is added and 0.5 kept. Kite mode receives
		// the same whole units.
		distanceRemainder += distance * 0.15f * (powerups.IsMegaStartActive() ? 5f : 1f);
		if(distanceRemainder > 1) {
			int distInt = distanceRemainder.ToFloorInt();
			DistanceTravelled += distInt;
			if(GameInfo.mode == GameInfo.GameMode.Kite) {
				kitesurfingMinigame.AddDistance(distInt);
			}
			distanceRemainder -= distInt;
		}
		ui.SetDistanceCount(DistanceTravelled);
	}
	
	/// <summary>
	/// Compares the decoded distance with the stored record each poll.
	/// </summary>
	void CheckForRecord ()
	{
		if(DistanceTravelled > Stats.RecordDistance) {
			RecordBeaten();
		}
	}
	
	/// <summary>
	/// Shows the banner only during live play, then cancels polling so the record is announced once
	/// per run.
	/// </summary>
	void RecordBeaten ()
	{
		if(currentState != State.Finished) {
			ui.ShowRecordBeaten(DistanceTravelled);
			audioControl.PlayRecordBeaten();
		}
		recordBeaten = true;
		this.CancelInvoke(CheckForRecord);
	}

	/// <summary>
	/// Achievements are tried against lifetime stats plus this run's unsaved totals, because Stats
	/// only absorbs the run in CreateRunData. Per-run slides and jumps are tried alone.
	/// </summary>
	void CheckForAchievs ()
	{
		int points = GameHelper.CalcPoints(CoinsCollected, DistanceTravelled, powerups.IsDoublePointsActive());
		Achievements.TryUnlocking(Achievements.Type.Points, Stats.OverallPoints + points);
		Achievements.TryUnlocking(Achievements.Type.Coins, Stats.OverallCoins + CoinsCollected);
		Achievements.TryUnlocking(Achievements.Type.Slides, slidesInRun);
		Achievements.TryUnlocking(Achievements.Type.Jumps, jumpsInRun);
		Achievements.TryUnlocking(Achievements.Type.OverallSlides, Stats.OverallSlides + slidesInRun);
		Achievements.TryUnlocking(Achievements.Type.OverallJumps, Stats.OverallJumps + jumpsInRun);
	}

	/// <summary>
	/// Running out of street time ends the run through the front-hit path with no animation point.
	/// </summary>
	public void StreetTimeout () {
		//game over
		CouldntEvadeObstacleHit(null);
	}

	/// <summary>
	/// Adds 2 to the town's base speed each time this is called.
	/// </summary>
	public void MinutePassed() {
		town.IncreaseBaseSpeed(2);
	}
	
	/// <summary>
	/// The mode is read for the kite check before GameInfo.Reset runs. Then world, cap, powerups
	/// and UI are reset and every run counter returns to its encoded zero. The cap run counters get
	/// their raw starting values directly.
	/// </summary>
	public void Reset ()
	{
		if(GameInfo.mode == GameInfo.GameMode.Kite) {
			kitesurfingMinigame.Stop();
		}
		
		currentState = State.Ready;

		GameInfo.Reset();

		town.Reset();
		townBuilder.Reset();
		
		cap.Reset();

		powerups.Reset();
		
		ui.Reset();
		ui.superJumpButton.Reset();
		
		//reset some state variables
		isOverWater = false;

		SwipeController.ResetTotalDistance();

		CoinsCollected = 0;
		DiamondsCollected = 0;

		platinumCapsCollectedThisRun = -11655906;
		goldCapsCollectedThisRun = -778244;

		DistanceTravelled = 0;

		NextContinueCost = 1;

		gyroControl.StopGyro();
		
		audioControl.Reset();
		
		lostAtTurn = false;

		recordBeaten = false;

		isPaused = false;
		canBePaused = false;
		
		ui.TogglePauseButton(false);

		canExit = false;
		
		orderMinigameActive = false;
		shouldBuildMinigameStreetNext = false;
		
		minigameTouchControl.Toggle(false);
		
		coinRotator.Reset();
		
		dust.Stop();
		// CancelInvoke with no arguments is Unity's call to cancel every pending Invoke on this
		// behaviour.
		CancelInvoke();
		ErrorOverlay.suppressErrors = false;
	}
	
	/// <summary>
	/// UnpauseGame sets Playing when the game was paused, so Finished must be assigned after it or
	/// the state would be wrong.
	/// </summary>
	void GameOver() {
		//when continue prompt comes up during minigame, it's not paused.
		UnpauseGame();
		currentState = State.Finished;
		
		//check achievs to give coins to player if needed
		CheckForAchievs();
		
		ui.pausePane.Hide();
		
		//stop player influence 
		gyroControl.StopGyro();

		//stop running stuff
		town.Stop();
		streetTimer.Stop();
		runTimer.Pause();
		powerups.Pause();
		//continue prompt
		ui.ShowBailoutPrompt(NextContinueCost);
		ui.TogglePauseButton(false);
		canBePaused = false;
		
		coinRotator.Stop();
		
		dust.Stop();
		
		// Saves the minigame touch state so Continue can restore it.
		wasMinigameTouchActiveWhenPaused = minigameTouchControl.IsActive();
		minigameTouchControl.Toggle(false);

		kitesurfingMinigame.SuperJumpEnd();
		
		//stop checking for record beaten
		this.CancelInvoke(CheckForRecord);
		ErrorOverlay.suppressErrors = false;
	}
	
	/// <summary>
	/// Pays the continue in extra lives and doubles the cost, so successive continues cost 1, 2, 4,
	/// 8. Play resumes in the same order Run starts it.
	/// </summary>
	public void Continue() {
		PowerupManager.ExtraLives -= NextContinueCost;
		
		//calc next continue cost
		NextContinueCost *= 2;

		powerups.UsedContinue();
		
		audioControl.PlayBGM();

		currentState = State.Playing;
		
		//start the gyro again (if it wasn't using swipes)
		if(steeringWithGyro) {
			gyroControl.StartGyro();
		}
		//the kite turned itself off if the cap drowned
		if(GameInfo.mode == GameInfo.GameMode.Kite) {
			kitesurfingMinigame.StartMinigame();
		}
		town.Run();
		streetTimer.Restart();
		runTimer.Unpause();
		
		powerups.Resume();
		
		//respawn cap at turn in case the player lost when cap was at turn
		cap.Continue ();
		// A cap that died at a dead end cannot go straight, so the town turns to the allowed side,
		// left first, and the next street is built there.
		if(lostAtTurn) {
			if(currentTurn.CanTurnLeft()) {
				town.ChangeDirection(Direction.Left);
				townBuilder.BuildStreetFrom(currentTurn.GetNextSegmentAnchorLeft(), GameParams.GetRandomStreetLength());
				currentTurn.shouldCleanAfterItself = true;
			} else if(currentTurn.CanTurnRight()) {
				town.ChangeDirection(Direction.Right);
				townBuilder.BuildStreetFrom(currentTurn.GetNextSegmentAnchorRight(), GameParams.GetRandomStreetLength());
				currentTurn.shouldCleanAfterItself = true;
			}
		}
		
		lostAtTurn = false;
		
		ui.TogglePauseButton(true);
		canBePaused = true;
		coinRotator.Run();

		dust.Play();
		
		minigameTouchControl.Toggle(wasMinigameTouchActiveWhenPaused);

		//resume record beaten checking
		StartCheckingForRecord();
		ErrorOverlay.suppressErrors = true;
	}
	
	/// <summary>
	/// Stops the timers and applies event distance doubling before CreateRunData. That way the run
	/// data, stats, points and game-over pane all use the doubled distance. canExit lets the back
	/// button return to the menu only after this.
	/// </summary>
	public void FinishRun() {
		runTimer.Stop();
		powerups.Stop();
		
		if((GameInfo.mode != GameInfo.GameMode.Normal && SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleDistanceMinigames))
		   || SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleDistanceAnywhere)) {
			DistanceTravelled *= 2;
		}
		
		CreateRunData();
		
		ui.ShowGameOverPane(CoinsCollected, DiamondsCollected, DistanceTravelled,
			GameHelper.CalcPoints(CoinsCollected, DistanceTravelled, powerups.IsDoublePointsActive()),
			PlatinumCapsCollectedThisRun, GoldCapsCollectedThisRun, true);
		
		//save achievements progress (in case player did not manually install the game and the uninstall prefs check failed)
		Achievements.Save();

		canExit = true;
	}

	//Gyro steering
	public void GyroMovedBy(float deltaPos) {
		// Gyro deltas are clamped to between -1 and 1 before moving the cap.
		cap.ChangePositionBy(Mathf.Clamp(deltaPos, -1, 1));
	}

	public void GyroMovedTo(float pos) {
		cap.ChangePositionTo(pos);
	}
	
	//score handling
	void CreateRunData()
	{
		// Builds the run record from the decoded counters. Caps were already added to the player's
		// totals as they were picked up, so only coins and diamonds are added here. With auto-post
		// the record is saved and nulled immediately, which turns SetRunDataToShare and
		// RestartGame's save into no-ops.
		currentRunData =
			new RunData (CoinsCollected,
			             DistanceTravelled,
			             PlayerInfo.UsedItemSet,
			             unlockedAchievementIds,
			             powerups.usedPowers,
			             recordBeaten,
			             User.WantsAutoPost,
			             SwipeController.GetTotalDistance(),
			             slidesInRun,
			             jumpsInRun,
			             minigamesWon,
			             runTimer.time.ToFloorInt());

		currentRunData.SetRunType(GameInfo.mode);

		//add coins/diam/caps count; in normal mode add caps coll., otherwise distance
		if(GameInfo.mode == GameInfo.GameMode.Normal) {
		    // Normal runs record caps; other modes record diamonds instead.
		    currentRunData.AddExtraData("goldCapsRun",GoldCapsCollectedThisRun);
		    currentRunData.AddExtraData("platinumCapsRun",PlatinumCapsCollectedThisRun);
		} else {
			currentRunData.AddExtraData("diamondsCollectedRun", DiamondsCollected);
		}

		Stats.AddRunResults(currentRunData, runTimer.time.ToFloorInt(), SwipeController.GetTotalDistance(), slidesInRun, jumpsInRun, minigamesWon);
        
        PlayerInfo.AddCoins (CoinsCollected);
        PlayerInfo.AddDiamonds(DiamondsCollected);
		
		if(User.WantsAutoPost) {
			SaveRunData();
		}
	}
	
	public void SetRunDataToShare() {
		// Has an effect only while the run record is still unsaved.
		if(currentRunData != null) {
			currentRunData.hasAutoPost = true;
		}
	}
	
	/// <summary>
	/// Adds the record to history once; nulling it makes repeated calls harmless.
	/// </summary>
	public void SaveRunData() {
		if(currentRunData != null) {
			RunHistory.AddRun(currentRunData);
			currentRunData = null;
		}
	}

	public void PlayLevelUp() {
		levelUpEffect.Play();
	}
	
	public void PickedUpLetter() {
		letterMinigame.LetterCollected();
	}

	/// <summary>
	/// Stores the id for this run's RunData and shows the unlock message.
	/// </summary>
	void AchievementUnlocked(int id, string message) {
		unlockedAchievementIds.Add(id);
		ui.achievPopup.Play(message);
	}

	/// <summary>
	/// Reacting only during Playing avoids starting the gyro in menus or during game over.
	/// Switching to swipes snaps the cap to the nearest exact lane.
	/// </summary>
	void SteeringMethodChanged () {
		steeringWithGyro = Options.SteeringWithGyro;
		if(currentState == State.Playing) {
			if(steeringWithGyro) {
				gyroControl.StartGyro();
			} else {
				gyroControl.StopGyro();
				//set cap lane to exact lane
				cap.ApproxLane();
			}
		}
	}
	
	/// <summary>
	/// While a minigame coin is on screen, touch control takes over and the cap's special jump is
	/// disabled; it is restored when the coin leaves.
	/// </summary>
	public void MinigameCoinBecameVisible() {
		minigameTouchControl.Toggle(true);
		cap.CanSpecialJump = false;
	}
	
	public void MinigameCoinBecameInvisible() {
		minigameTouchControl.Toggle(false);
		cap.CanSpecialJump = true;
	}
	
	public void MinigameCoinPickedUp() {
		// Random.Range with integers excludes the upper bound, so this is 0 or 1, an even split.
		// The word minigame waits for the next Turn to build its street; Bridges mode always gets
		// the order minigame.
		if(Random.Range(0,2) == 0 && GameInfo.mode != GameInfo.GameMode.Bridges) {
			//word minigame
			shouldBuildMinigameStreetNext = true;
		} else {
			//order minigame
			OrderMinigameStart();
		}
	}

	public void PlatinumCapPickedUp() {
		// The second increment under the double-caps event also goes through the setter, so the 15
		// cap still applies.
		PlatinumCapsCollected++;
		
		if(SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleSpecialCaps)) {
			PlatinumCapsCollected++;
		}
		
		ui.SetPlatinumCapCount(PlatinumCapsCollected);
	}

	public void GoldCapPickedUp() {
		GoldCapsCollected++;
		
		if(SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleSpecialCaps)) {
			GoldCapsCollected++;
		}
		
		ui.SetGoldCapCount(GoldCapsCollected);
	}

	/// <summary>
	/// A finished phrase pays 500 coins and counts as a won minigame.
	/// </summary>
	public void LetterMinigameFinished(string finishedPhrase) {
		MinigameCoinsReceived(500);
		minigamesWon++;

		audioControl.PlayRecordBeaten();
		cap.SpecialJumpAfterMinigame(finishedPhrase);
	}
	
	/// <summary>
	/// A correct word pays 200 coins. A wrong one resets the camera and the 0.7 speed factor Turn
	/// set, back to 1.
	/// </summary>
	public void WordMinigameFinished(string finishedPhrase, bool wasCorrect) {
		if(wasCorrect) {
			//give some coins
			MinigameCoinsReceived(200);
			minigamesWon++;
			audioControl.PlayRecordBeaten();

			cap.SpecialJumpAfterMinigame(finishedPhrase);
		} else {
			cap.ResetCam();
			ChangeTownSpeed(1);
		}
		cap.ReturnFromMinigame();
	}
	
	/// <summary>
	/// Launches the cap into a special jump and blocks pausing until OrderMinigameFinished, which
	/// re-enables it.
	/// </summary>
	public void OrderMinigameStart() {
		orderMinigame.StartNew();
		
		cap.SpecialJump(true, false);
		ui.TogglePauseButton(false);
		canBePaused = false;
		
		orderMinigameActive = true;
	}

	/// <summary>
	/// Freezes the game while the player answers, with touch control as the only input.
	/// </summary>
	public void OrderMinigameTimeStop() {
		PauseGame();
		
		//enable touch control
		minigameTouchControl.Toggle(true);
	}
	
	/// <summary>
	/// Success pays 200 coins. In Bridges mode it also queues a diamond street for the next turn.
	/// UnpauseGame runs before canBePaused is restored, so the pause button is shown by the
	/// explicit toggle that follows.
	/// </summary>
	public void OrderMinigameFinished(bool success) {
		//disable touch control
		minigameTouchControl.Toggle(false);
		
		if(success) {
			if(GameInfo.mode == GameInfo.GameMode.Bridges) {
				//second chance
				shouldBuildMinigameStreetNext = true;
				MinigameCoinsReceived(200);
			} else {
				//give some coins
				MinigameCoinsReceived(200);
			}
			minigamesWon++;

			cap.PlayMinigameGlow();
			AudioControl.instance.PlayRecordBeaten();
		}

		cap.MinigameFinished();
		
		UnpauseGame();
		orderMinigameActive = false;
		ui.TogglePauseButton(true);
		canBePaused = true;
	}

	public void OrderMinigameCleanup() {
		orderMinigame.Cleanup();
	}
	
	private void MinigameCoinsReceived(int coins) {
		CoinsCollected += coins;
		ui.PopupCoins(coins);
		ui.SetCoinCount(CoinsCollected);
	}

	//LEVELS
	private void ChangeGround(GroundType type) {
		// Any ground type other than Water plays the water-to-ground transition.
		if(type == GroundType.Water) {
			cap.PlayGroundToWater();
		} else {
			cap.PlayWaterToGround();
		}
	}
	
	//PAUSE
	public bool CanBePaused() {
		// Both the Playing state and the canBePaused flag are required; minigames, the tutorial
		// and game over clear the flag.
		return currentState == State.Playing && canBePaused;
	}
	
	/// <summary>
	/// Freezes every running subsystem but leaves currentState unchanged, so a paused game still
	/// counts as Playing.
	/// </summary>
	public void PauseGame () {
		iTween.Pause();
		cap.Pause();
		town.Pause();
		streetTimer.Pause();
		runTimer.Pause();
		powerups.Pause();
		audioControl.Pause();
		coinRotator.Pause();
		
		isPaused = true;
		
		wasMinigameTouchActiveWhenPaused = minigameTouchControl.IsActive();
		minigameTouchControl.Toggle(false);
		ErrorOverlay.suppressErrors = false;
	}

	/// <summary>
	/// CountingDown makes swipes act as taps, which do nothing here, and hides the pause button for
	/// the 1.5 s before UnpauseGame.
	/// </summary>
	public void UnpauseGameAfterCountDown() {
		//play a visual backing, then unpause game
		currentState = State.CountingDown;
		ui.TogglePauseButton(false);
		this.Reinvoke(UnpauseGame, 1.5f);
	}
	
	/// <summary>
	/// Does nothing unless paused, so GameOver can call it unconditionally. The pause button
	/// returns only if pausing is currently allowed.
	/// </summary>
	public void UnpauseGame () {
		if(isPaused) {
			currentState = State.Playing;
			
			iTween.Resume();
			cap.Unpause();
			town.Unpause();
			streetTimer.Unpause();
			runTimer.Unpause();
			powerups.Resume();
			audioControl.Unpause();
			coinRotator.Unpause();
			
			isPaused = false;
			
			minigameTouchControl.Toggle(wasMinigameTouchActiveWhenPaused);
			if(canBePaused) {
				ui.TogglePauseButton(true);
			}
			ErrorOverlay.suppressErrors = true;
		}
	}

	//Back button handler (Android)
	public void HardwareBackAction() {
		// During play, back toggles pause when pausing is allowed. After FinishRun it returns to
		// the main menu. During the bailout prompt canExit is false, so it does nothing.
		if(currentState == State.Playing) {
			if(canBePaused) {
				if(isPaused) {
					ui.ResumeAction();
				} else {
					if(canBePaused)
						ui.PauseAction();
				}
			}
		} else if(currentState == State.Finished && canExit) {
			//go to main menu
			ui.BackToMainAction();
		}
	}

	//Event setup
	void RegisterForEvents ()
	{
		// Every subscription here must have a matching removal in UnregisterFromEvents, because
		// these are static events that would otherwise keep calling into a destroyed controller.
		SwipeController.TapEvent += Tapped;
		SwipeController.SwipeEvent += SwipeFired;

		TurnRoadSegment.EnteredEvent += TurnSegmentEntered;
		TurnRoadSegment.FinalTurnExitedEvent += FinalTurnSegmentExited;
		TurnRoadSegment.TurnMissedEvent += TurnThresholdReached;

		GroundChangeTrigger.ChangeGroundEvent += ChangeGround;

		Coin.CoinPickedEvent += CoinPickedUp;
		Obstacle.HitEvent += ObstacleHit;
		Obstacle.ExitedEvent += HandleObstacleExitedEvent;
		
		RoadObstacleTrigger.HitEvent += RoadObstacleHit;

		Achievements.UnlockedEvent += AchievementUnlocked;

		Options.SteeringMethodChangedEvent += SteeringMethodChanged;

		PlayerInfo.LevelUpEvent += PlayLevelUp;
	}

	/// <summary>
	/// Leaving an obstacle clears the water flag, then rechecks; the check cannot fail while the
	/// flag is false.
	/// </summary>
	private void HandleObstacleExitedEvent(Obstacle obstacle) {
		isOverWater = false;
		CheckBridgeGameOver();
	}
	
	void UnregisterFromEvents ()
	{
		SwipeController.TapEvent -= Tapped;
		SwipeController.SwipeEvent -= SwipeFired;
		
		TurnRoadSegment.EnteredEvent -= TurnSegmentEntered;
		TurnRoadSegment.FinalTurnExitedEvent -= FinalTurnSegmentExited;
		TurnRoadSegment.TurnMissedEvent -= TurnThresholdReached;
		
		GroundChangeTrigger.ChangeGroundEvent -= ChangeGround;
		
		Coin.CoinPickedEvent -= CoinPickedUp;
		Obstacle.HitEvent -= ObstacleHit;
		Obstacle.ExitedEvent -= HandleObstacleExitedEvent;

		RoadObstacleTrigger.HitEvent -= RoadObstacleHit;

		Achievements.UnlockedEvent -= AchievementUnlocked;
		
		Options.SteeringMethodChangedEvent -= SteeringMethodChanged;

		PlayerInfo.LevelUpEvent -= PlayLevelUp;
	}
	
	//tutorial actions
	public void TutorialSwipeFired(Direction direction) {
		// Same mapping as SwipeFired, but each action works only once its tutorial flag is on. The
		// right swipe advances step 1 to 2, left advances 3 to 4 and 9 to 10, jump 5 to 6, and
		// slide 7 to 8.
		if(currentState == State.Playing) {
			switch(direction) {
			case Direction.Forward:
				//jump
				if(tutorialCanJump) {
					cap.Jump();
					
					if(currentTutorialStep == 5) {
						SwitchToTutorialStep(6);
					}
				}
				break;
			case Direction.Backward:
				//slide
				if(tutorialCanSlide) {
					cap.Slide();
					
					if(currentTutorialStep == 7) {
						SwitchToTutorialStep(8);
					}
				}
				break;
			case Direction.Left:
				if(tutorialCanTurnLeft) {
					if(canTurnLeft) {
						StartTurning(direction);
					} else if(!steeringWithGyro) {
						cap.ChangeLane(Side.Left);
					}
					
					if(currentTutorialStep == 3) {
						SwitchToTutorialStep(4);
					} else if(currentTutorialStep == 9) {
						SwitchToTutorialStep(10);
					}
				}
				break;
			case Direction.Right:
				if(tutorialCanTurnRight) {
					if(canTurnRight) {
						StartTurning(direction);
					} else if(!steeringWithGyro) {
						cap.ChangeLane(Side.Right);
					}
					
					if(currentTutorialStep == 1) {
						SwitchToTutorialStep(2);
					}
				}
				break;
			}
		} else {
			
			Tapped();
		}
	}

	/// <summary>
	/// Odd steps stop the game, enable one action and point the arrow at it. Even steps resume and
	/// hide the arrow. Step 10 also completes the tutorial.
	/// </summary>
	public void SwitchToTutorialStep(int step) {
		currentTutorialStep = step;
		
		switch(step) {
		case 1:
			tutorialCanTurnRight = true;
			TutorialStop();
			ui.tutorialArrow.SetForDir(Direction.Right);
			break;
		case 2:
			tutorialCanTurnRight = false;
			TutorialResume();
			ui.tutorialArrow.Hide();
			break;
		case 3:
			tutorialCanTurnLeft = true;
			TutorialStop();
			ui.tutorialArrow.SetForDir(Direction.Left);
			break;
		case 4:
			tutorialCanTurnRight = true;
			TutorialResume();
			ui.tutorialArrow.Hide();
			break;
		case 5:
			tutorialCanJump = true;
			TutorialStop();
			ui.tutorialArrow.SetForDir(Direction.Forward);
			break;
		case 6:
			tutorialCanJump = false;
			TutorialResume();
			ui.tutorialArrow.Hide();
			break;
		case 7:
			TutorialStop();
			tutorialCanSlide = true;
			ui.tutorialArrow.SetForDir(Direction.Backward);
			break;
		case 8:
			TutorialResume();
			ui.tutorialArrow.Hide();
			break;
		case 9:
			TutorialStop();
			tutorialCanTurnLeft = true;
			ui.tutorialArrow.SetForDir(Direction.Left);
			break;
		case 10:
			ui.tutorialArrow.Hide();
			TutorialResume();
			TutorialFinished();
			break;
		}
	}
	
	/// <summary>
	/// Unlike a normal pause, tweens keep running so tutorial animations stay visible, and the
	/// player cannot pause manually.
	/// </summary>
	void TutorialStop() {
		PauseGame();
		
		//resume animations which are triggered by pauses
		iTween.Resume();
		
		canBePaused = false;
	}

	void TutorialResume() {
		UnpauseGame();
	}

	/// <summary>
	/// Forces swipe steering and turns off intersection turns for the tutorial. The swipe handler
	/// is swapped: removing TutorialSwipeFired before adding it keeps it from being subscribed
	/// twice.
	/// </summary>
	void TutorialStart() {
		canBePaused = false;
		ui.TogglePauseButton(false);
		cap.CanSpecialJump = false;
		
		steeringWithGyro = false;
		gyroControl.StopGyro();
		
		//tutorial mode: turn on colliders of tutorial go items spawn point
		foreach(Collider c in tutorialColliders) {
			c.enabled = true;
		}
		
		//set initial tutorial step
		currentTutorialStep = 0;
		
		//disable intersection turns
		canTurnLeft = false;
		canTurnRight = false;
		
		//change assigned methods for swipes to the tutorial one
		SwipeController.SwipeEvent -= SwipeFired;
		SwipeController.SwipeEvent -= TutorialSwipeFired;
		SwipeController.SwipeEvent += TutorialSwipeFired;
	}
	
	/// <summary>
	/// Saves completion, restores the chosen steering and normal swipe handling, and spawns the
	/// tutorial's go marker 0.8 s later.
	/// </summary>
	void TutorialFinished() {
		PlayerInfo.tutorialCompleted = true;
		PlayerInfo.Save();
		
		ui.TogglePauseButton(true);
		canBePaused = true;
		
		cap.CanSpecialJump = true;
		town.DestroyTutorialObjects();
		
		//steer by tilt again if the player chose it
		steeringWithGyro = Options.SteeringWithGyro;
		if(steeringWithGyro) {
			gyroControl.StartGyro();
		}
		
		this.Invoke(SpawnTutorialGo, 0.8f);
		
		SwipeController.SwipeEvent -= TutorialSwipeFired;
		SwipeController.SwipeEvent += SwipeFired;
	}
	
	void SpawnTutorialGo() {
		TutorialGo.Spawn();
	}
	
	public bool IsPlaying() {
		return currentState == State.Playing;
	}

	/// <summary>
	/// Unity calls this with true when the app goes to the background; the game then pauses through
	/// the UI if allowed. On return, diamonds are refreshed.
	/// </summary>
	void OnApplicationPause(bool paused) {
		if(paused && !isPaused&& canBePaused) {
			ui.PauseAction();
		}

		if(!paused) {
			DiamondGetter.RefreshDiamonds();
		}
	}
}
