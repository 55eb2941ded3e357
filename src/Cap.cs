/*
 * Runs the player character. A private State value gates every action: turning, sliding, jumping,
 * spin jumps, rocket flight, crashes and reset. Each action drives the Animator, camera clips and
 * audio together, then returns to Running through AnimFinished after a timed invoke. Lateral
 * motion has two steps: ChangeLane only sets lastPositionX as the target, and the
 * UpdateCapPosition coroutine eases currentPosition toward it every frame and writes it to the
 * anchor. A spin jump runs as SpecialJump, then SpinJumpStarted, then SpinJumpApexReached, then
 * SpinJumpFinished, then a 2 s invulnerability timer. Crashes record diedOnWater, which later
 * decides whether Continue emerges and whether Reset keeps ripples. Start must run before any
 * action, because it fetches the audio and game controller singletons that every action uses.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Drives the player character's state machine; only one State is active at a time and most actions
/// check it before changing it.
/// </summary>
public class Cap : MonoBehaviour
{
	/// <summary>
	/// Quarter-turn about Z applied to every head item so it sits upright on the head anchor.
	/// </summary>
	private static readonly Quaternion correction = new Quaternion(0, 0, 0.70710677f, 0.70710677f);

	/// <summary>
	/// GameController singleton fetched in Start; used for town speed, bridge game-over checks and
	/// minigame time control.
	/// </summary>
	private GameController control;
	private Animator animator;

	public Animation cameraAnimation;
	/// <summary>
	/// Cached in Awake along with its starting local pose, so ResetCam can put the camera back
	/// after shakes and clips.
	/// </summary>
	private Transform cameraTransform;
	public Renderer kite;

	/// <summary>
	/// The transform that actually moves sideways; the model transform tf keeps its own local
	/// offset under it.
	/// </summary>
	public Transform anchor;
	public Transform trInFront;

	private Transform tf;

	/// <summary>
	/// The four initial values are captured once in Awake and restored by Reset and ResetCam.
	/// </summary>
	private Vector3 initialPosition;
	private Vector3 initialModelPosition;
	private Vector3 initialCameraPosition;
	private Quaternion initialCameraRotation;

	/// <summary>
	/// Working copy of the anchor position; x is clamped and written back to the anchor on every
	/// ChangePositionBy call.
	/// </summary>
	private Vector3 currentPosition = Vector3.zero;

	/// <summary>
	/// Hashed once; ChangeTownSpeed reads this float from the animator every frame of a spin jump.
	/// </summary>
	private readonly int timescaleCurveId = Animator.StringToHash("Timescale");

	/// <summary>
	/// The trigger hashes below are all cleared by ResetAnimTriggers, so no trigger queued before a
	/// Reset can fire afterwards.
	/// </summary>
	private readonly int triggerStart = Animator.StringToHash("T_Start");
	private readonly int triggerTurnLeft = Animator.StringToHash("T_TurnLeft");
	private readonly int triggerTurnRight = Animator.StringToHash("T_TurnRight");
	private readonly int triggerReset = Animator.StringToHash("T_Reset");
	private readonly int animBoolUsesBoard = Animator.StringToHash("B_UsesBoard");

	private readonly int triggerJump1 = Animator.StringToHash("T_Jump1");
	private readonly int triggerJump2 = Animator.StringToHash("T_Jump2");
	private readonly int triggerSlide = Animator.StringToHash("T_Slide");
	private readonly int triggerObstacleHit = Animator.StringToHash("T_ObstacleHit");
	private readonly int triggerObstacleTrip = Animator.StringToHash("T_ObstacleTrip");
	private readonly int triggerJumpSpin = Animator.StringToHash("T_JumpSpin");
	private readonly int triggerChangeBoard = Animator.StringToHash("T_JumpChangeBoard");

	private readonly int triggerTurbo = Animator.StringToHash("T_TurboStart");
	private readonly int animBoolTurbo = Animator.StringToHash("B_Turbo");

	private readonly int triggerShopMode = Animator.StringToHash("T_ShopMode");
	
	/// <summary>
	/// Starts as Running; only Reset sets Idle.
	/// </summary>
	private State _currentState = State.Running;
	private State currentState
	{
		get { return _currentState; }
		set { _currentState = value; }
	}

	/// <summary>
	/// Counts jumps; starts at 2 and is only ever incremented.
	/// </summary>
	private int currentJump = 2;
	/// <summary>
	/// Flipped on every normal jump to pick between the two jump triggers.
	/// </summary>
	private bool alternateJump;
	private bool alternateSlide;
	/// <summary>
	/// Cleared for the whole spin jump so ChangePositionBy moves the anchor without yawing the
	/// model.
	/// </summary>
	private bool canAngle = true;
	/// <summary>
	/// False in minigame mode; gates the slide and jump camera clips and the jump sound.
	/// </summary>
	private bool canPlayAdditonalCameraAnims = true;
	public bool CanSpecialJump { get { return canSpecialJump; } set { canSpecialJump = value; } }
	/// <summary>
	/// Starts false, so the random spin jump in Jump stays off until Reset, ReturnFromMinigame or
	/// the public setter turns it on.
	/// </summary>
	private bool canSpecialJump;
	private SpecialJumpSource specialJumpSource;
	private Direction turnDirection;

	public Transform coinCollider;
	private Vector3 initialCoinColliderScale;

	/// <summary>
	/// Lane and target x go together: Left is -10, Middle is 0 and Right is 10.
	/// </summary>
	private Side currentLane = Side.Middle;
	private float lastPositionX;

	public Transform headItemAnchor;
	private GameObject headItem;
	public Transform boardItemAnchor;
	public GameObject board;
	/// <summary>
	/// Remembers the gameplay board visibility so that leaving shop mode restores it.
	/// </summary>
	private bool boardEnabled;

	public GameObject cameraAnchor;
	private AudioControl audioControl;
	public Rocket rocket;

	public CapLossStars lossStars;
	public bool invulnerableFromAnim;

	/// <summary>
	/// Local offset, scale and rotation that SetBoardItem applies to every new board.
	/// </summary>
	private Vector3 boardOffset = new Vector3(0.0f, 0.0f, -626.0f);
	private Vector3 boardScale = new Vector3(10000.0f, 10000.0f, 10000.0f);
	private Vector3 boardRotation = new Vector3(0.0f, -90.0f, 90.0f);

	private void Awake()
	{
		animator = GetComponent<Animator>();

		tf = transform;
		// The anchor's starting world position is both the working position and the position Reset
		// returns to.
		currentPosition = initialPosition = anchor.position;
		initialCoinColliderScale = coinCollider.localScale;
		initialModelPosition = tf.localPosition;

		cameraTransform = cameraAnimation.transform;
		initialCameraPosition = cameraTransform.localPosition;
		initialCameraRotation = cameraTransform.localRotation;

		cameraAnimation["CameraToJump"].speed = 1.1f;

		// Both components must be on the same GameObject; spin jumps, rocket endings, Reset and
		// Pause all use them.
		blinker = GetComponent<CapBlinker>();
		timer = GetComponent<CapTimer>();
	}

	private void Start()
	{
		kite.enabled = false;
		ShowRandomSlogan();
		audioControl = AudioControl.instance;
		control = GameController.instance;
		// The board stays hidden until ShowBoard, ToggleBoard or shop mode reveals it.
		board.SetActive(false);
	}

	public void ChangeKiteModeAnimations(bool enableKiteMode)
	{
		animator.SetBool("B_KiteMode", enableKiteMode);
	}

	public void PrestartKite()
	{
		animator.SetTrigger(triggerStart);
		// In Kite mode the start trigger fires here, which is why Run skips it for Kite mode.
		if (GameInfo.mode == GameInfo.GameMode.Kite)
		{
			PlayGroundToWater();
			kite.enabled = true;
		}
	}

	public void Run(bool fromContinue = false)
	{
		currentState = State.Running;
		if (!fromContinue && GameInfo.mode != GameInfo.GameMode.Kite)
		{
			animator.SetTrigger(triggerStart);
		}
		audioControl.PlayCap();
		// Runs every frame until Stop, Pause, a crash or Reset stops it; Continue calls Run again
		// to restart it.
		this.StartCoroutine(UpdateCapPosition);
	}

	public void Turn(Direction direction)
	{
		// In any other state the request is ignored, including spin jumping, flying, idle and
		// already turning.
		if (currentState == State.Running || currentState == State.Jumping || currentState == State.Sliding)
		{
			audioControl.StopCap();
			audioControl.PlayTurnSlide();
			currentState = State.Turning;
			turnDirection = direction;
			if (turnDirection == Direction.Left)
			{
				animator.SetTrigger(triggerTurnLeft);
			}
			else
			{
				animator.SetTrigger(triggerTurnRight);
			}
		}
	}

	public void FinishTurn()
	{
		// Ignored once another action has left the Turning state.
		if (currentState == State.Turning)
		{
			// AnimFinished returns to Running 0.45 s later; Reinvoke replaces any pending call so
			// only the latest timing counts.
			this.Reinvoke(AnimFinished, 0.45f);
		}
	}

	public bool IsTurning()
	{
		return currentState == State.Turning;
	}

	public bool Slide()
	{
		// Sliding can interrupt a jump; Reinvoke replaces the jump's pending AnimFinished with a
		// fresh 0.5 s one.
		if (currentState == State.Running || currentState == State.Jumping)
		{
			audioControl.StopCap();
			audioControl.PlaySlide();

			currentState = State.Sliding;
			animator.SetTrigger(triggerSlide);
			this.Reinvoke(AnimFinished, 0.5f);

			if (canPlayAdditonalCameraAnims)
			{
				cameraAnimation.CrossFade("CameraToSlide", 0.1f);
			}

			return true;
		}
		return false;
	}

	public bool IsInAir()
	{
		return currentState == State.Jumping || currentState == State.SpecialJumping || currentState == State.Flying;
	}

	public bool Jump()
	{
		// Roughly a 1 in 33 chance per jump request to turn it into a spin jump, never while
		// flying.
		if (canSpecialJump && Random.Range(0, 33) == 0 && currentState != State.Flying)
		{
			SpecialJump();
			return true;
		}

		// The spin roll above runs in any state except Flying. If it hits during a spin jump,
		// SpecialJump returns early, yet Jump still returns true.
		if (currentState == State.Running || currentState == State.Sliding)
		{
			audioControl.StopCap();

			currentJump++;
			currentState = State.Jumping;
			// Toggles alternateJump first, so consecutive jumps alternate between the two jump
			// triggers.
			animator.SetTrigger((alternateJump = !alternateJump) ? triggerJump1 : triggerJump2);
			this.Reinvoke(AnimFinished, 0.5f);
			// Starts the delayed jump camera clip and sound.
			this.StartCoroutine(JumpAnim);
			return true;
		}
		return false;
	}

	public void SpecialJump(bool minigame = false, bool forced = false)
	{
		// A normal spin jump cannot restart itself mid-air, but minigame and forced ones always
		// can.
		if (!forced && !minigame && currentState == State.SpecialJumping)
		{
			return;
		}

		audioControl.StopCap();
		audioControl.PlaySpinJump();

		// Counted for every spin jump that gets past the guard, including minigame and forced
		// ones.
		Stats.CapTextSeenTimes += 1;

		cameraAnimation.Stop();
		// Drops a pending AnimFinished from an earlier jump or slide, so the state is not set back
		// to Running mid-spin.
		this.CancelInvoke(AnimFinished);
		// Stopping all coroutines also kills lateral movement and the town speed loop, so position
		// updates are restarted right after.
		StopAllCoroutines();
		this.StartCoroutine(UpdateCapPosition);
		// StopAllCoroutines has already ended the glow fade; this call also hides the glow object.
		StopMinigameGlow();

		if (minigame)
		{
			specialJumpSource = SpecialJumpSource.Minigame;
			cameraAnimation.Play("CameraCloseupMinigame");
		}
		else
		{
			specialJumpSource = SpecialJumpSource.Normal;
			cameraAnimation.Play(); //default
			ShowRandomSlogan();
		}

		SpinJumpStarted();
		currentState = State.SpecialJumping;
		animator.SetTrigger(triggerJumpSpin);
	}

	public void SpecialJumpAfterMinigame(string phrase)
	{
		// Set before the forced spin so its apex plays the glow; SpinJumpApexReached clears it
		// again.
		shouldGlowOnSpin = true;
		SpecialJump(false, true);
		ShowSlogan(phrase);
	}

	private void SpinJumpStarted()
	{
		canAngle = false;
		invulnerableFromAnim = true;
		ToggleTownSpeedChanging(true);
		// Ends any earlier post-landing timer and blinking, so an old DisableInvulnerability
		// cannot fire during this spin.
		timer.Cancel();
		blinker.Stop();

		// A restarted spin drops the previous spin's queued ending, so it cannot end early.
		this.CancelInvoke(SpinJumpFinished);
	}

	private void SpinJumpApexReached()
	{
		// Normal spin jumps end 3 s after the apex; minigame ones wait for MinigameFinished
		// instead.
		if (specialJumpSource == SpecialJumpSource.Normal)
		{
			if (shouldGlowOnSpin)
			{
				PlayMinigameGlow();
			}

			this.Invoke(SpinJumpFinished, 3);
		}
		else
		{
			MinigameAnimPointReached();
		}

		shouldGlowOnSpin = false;
	}

	private void SpinJumpFinished()
	{
		// Cancelling first leaves no second queued call pending when this method is reached
		// another way.
		this.CancelInvoke(SpinJumpFinished);

		ToggleTownSpeedChanging(false);
		
		if (specialJumpSource == SpecialJumpSource.Minigame)
		{
			MinigameAnimFinished();
		}

		canAngle = true;
		// Returns to Running and schedules the bridge game-over check.
		AnimFinished();
		blinker.StartBlinking();
		// The character stays invulnerable and blinking for 2 s after landing from a spin jump.
		timer.StartTimer(2, DisableInvulnerability);
	}

	public void StartRocket(bool withRocket = true)
	{
		audioControl.PlayRocket();
		// Keeps a pending jump camera clip from overriding the rocket camera.
		this.StopCoroutine(JumpAnim);
		blinker.Stop();
		
		currentState = State.Flying;
		// Cancels every pending invoke, including a queued SpinJumpFinished, so a rocket taken
		// mid-spin overrides the spin ending.
		CancelInvoke();
		// Town speed goes back to normal while flying.
		control.ChangeTownSpeed(1f);
		animator.SetBool(animBoolTurbo, true);
		animator.SetTrigger(triggerTurbo);
		invulnerableFromAnim = false;

		cameraAnimation.Play("CameraForRocket");

		if (withRocket)
		{
			rocket.Toggle(true);
		}
	}

	public void RocketRefreshed()
	{
		rocket.Toggle(true);
	}

	public void RocketRunningOut()
	{
		rocket.ToggleRunningOut(true);
	}

	public void FinishRocket()
	{
		animator.SetBool(animBoolTurbo, false);
		// The state stays Flying for another 0.5 s, until AnimFinished sets Running.
		this.Reinvoke(AnimFinished, 0.5f);
		cameraAnimation.Play("CameraForRocketFinish");
		rocket.Toggle(false);

		blinker.StartBlinking();
		// Blinks for 1.5 s after the rocket ends; invulnerableFromAnim is not set here.
		timer.StartTimer(1.5f, blinker.Stop);
	}

	private void AnimFinished()
	{
		audioControl.PlayCap();
		currentState = State.Running;
		// Bridge game-over is checked 0.3 s after every return to Running, so landings are judged
		// on the ground.
		control.Reinvoke(control.CheckBridgeGameOver, 0.3f);
	}

	public void SwitchToMinigameMode()
	{
		cameraAnimation.Play("CameraMinigameFly");
		// Animator and audio are both slowed to 0.8 so they stay in step during the minigame.
		SetAnimatorSpeed(0.8f);

		canSpecialJump = false;
		canPlayAdditonalCameraAnims = false;

		AudioControl.instance.SetForTimescale(0.8f);
	}

	public void ReturnFromMinigame()
	{
		SetAnimatorSpeed(1);
		canSpecialJump = true;
		canPlayAdditonalCameraAnims = true;

		AudioControl.instance.SetForTimescale(1);
	}

	public void ResetCam()
	{
		cameraTransform.localPosition = initialCameraPosition;
		cameraTransform.localRotation = initialCameraRotation;
	}

	public void ChangePositionBy(float deltaPos)
	{
		// Lateral position is clamped to the outer lanes at -10 and 10.
		currentPosition.x = Mathf.Clamp(currentPosition.x + deltaPos, -10f, 10f);
		anchor.position = currentPosition;
		if(canAngle)
			tf.SetLocalEulerY(Mathf.Clamp(deltaPos * 15f, -25f, 25f));
	}

	public void ChangePositionTo(float newPos)
	{
		// Only sets the target; UpdateCapPosition moves the character toward it over the following
		// frames.
		lastPositionX = newPos;
	}

	/// <summary>
	/// Lanes move one step at a time; a request past the outer lane is ignored.
	/// </summary>
	public void ChangeLane(Side side)
	{
		switch (currentLane)
		{
			case Side.Left:
				if (side == Side.Right)
				{
					ChangePositionTo(0);
					currentLane = Side.Middle;
				}
				break;
			case Side.Middle:
				if (side == Side.Left)
				{
					ChangePositionTo(-10);
					currentLane = Side.Left;
				}
				else if (side == Side.Right)
				{
					ChangePositionTo(10);
					currentLane = Side.Right;
				}
				break;
			case Side.Right:
				if (side == Side.Left)
				{
					ChangePositionTo(0);
					currentLane = Side.Middle;
				}
				break;
		}
	}

	/// <summary>
	/// Shifts 1 unit at once without changing lastPositionX, so the position loop then pulls the
	/// character back toward the lane target.
	/// </summary>
	public void Evade(Side side)
	{
		if (side == Side.Right)
		{
			ChangePositionBy(1);
		}
		else
		{
			ChangePositionBy(-1);
		}
	}

	private enum SpecialJumpSource
	{
		Normal, Minigame
	}

	public void PlayObstacleHit(Transform atPoint, GroundOverride groundOverride = GroundOverride.None)
	{
		PlayObstacleHit(groundOverride);
		if (atPoint != null)
		{
			// Moves the anchor's z to the hit point after the crash handling runs.
			anchor.SetPositionZ(atPoint.position.z);
		}
	}

	public void PlayObstacleHit(GroundOverride groundOverride = GroundOverride.None)
	{
		// The camera pose is restored before the fail closeup so that clip starts from a known
		// pose.
		ResetCam();
		cameraAnimation.Play("CameraFailCloseup");
		audioControl.PlayObstacleHit();

		// Halts position updates, the town speed loop, the glow and jump camera coroutines; Stop
		// below also cancels pending invokes.
		StopAllCoroutines();
		ShowRandomSlogan();
		animator.SetTrigger(triggerObstacleHit);
		tf.SetLocalEulerY(0);

		if (GameInfo.mode != GameInfo.GameMode.Bridges)
		{
			// Camera shake is skipped in Bridges mode.
			iTween.ShakeRotation(cameraAnchor, iTween.Hash("amount", new Vector3(5, 5, 0), "time", 0.5f, "islocal", true));
		}
		
		lossStars.Toggle(true);

		// With no override the board animator flag decides; Ground means land, any other override
		// means water.
		diedOnWater = groundOverride == GroundOverride.None ? animator.GetBool(animBoolUsesBoard)
			: groundOverride == GroundOverride.Ground ? false : true;
		// Stop drops any queued AnimFinished, ShowBoard or HideBoard, so nothing changes the state
		// after the crash.
		Stop();
	}

	public void PlayObstacleTrip(Transform atPoint = null, GroundOverride groundOverride = GroundOverride.None)
	{
		audioControl.PlayObstacleTrip();

		StopAllCoroutines();
		animator.SetTrigger(triggerObstacleTrip);
		tf.SetLocalEulerY(0);
		if (atPoint != null)
		{
			anchor.SetPositionZ(atPoint.position.z);
		}

		if (GameInfo.mode != GameInfo.GameMode.Bridges)
		{
			iTween.PunchRotation(cameraAnchor, iTween.Hash("amount", new Vector3(10, 0, 0), "time", 1f, "islocal", true));
		}

		lossStars.Toggle(true);

		diedOnWater = groundOverride == GroundOverride.None ? animator.GetBool(animBoolUsesBoard)
			: groundOverride == GroundOverride.Ground ? false : true;
		Stop();
	}

	/// <summary>
	/// Unlike the hit and trip handlers, this takes no ground override and shakes the camera in
	/// every mode.
	/// </summary>
	public void PlayRoadEnd()
	{
		audioControl.PlayObstacleTrip();

		StopAllCoroutines();
		animator.SetTrigger(triggerObstacleHit);
		tf.SetLocalEulerY(0);
		
		iTween.PunchRotation(cameraAnchor, iTween.Hash("amount", new Vector3(10, 0, 0), "time", 1f, "islocal", true));
		
		lossStars.Toggle(true);
		
		diedOnWater = animator.GetBool(animBoolUsesBoard);
		Stop();
	}

#region Board
	/// <summary>
	/// Set by each crash; read by Sink for the splash, by Continue to emerge and by Reset to keep
	/// ripples.
	/// </summary>
	private bool diedOnWater;
	public ParticleSystem splash;
	public CapRipple ripple;

	private void Sink()
	{
		if (diedOnWater)
		{
			// Sinks the model 10 units over 1 s; Emerge stops this tween and restores the height.
			iTween.MoveTo(gameObject, tf.position - new Vector3(0, 10, 0), 1f);
			splash.Play();
			audioControl.PlayWaterSplash();
		}
	}

	private void Emerge()
	{
		// Stops the sink tween and restores only the model's local height.
		iTween.Stop(gameObject);
		tf.SetLocalPositionY(initialModelPosition.y);
	}

	public void PlayGroundToWater()
	{
		animator.SetBool(animBoolUsesBoard, true);
		animator.SetTrigger(triggerChangeBoard);
		ripple.Play();
		audioControl.SwitchToSurf();
		// The board appears 0.1 s after the switch trigger and disappears 0.2 s after leaving
		// water, to line up with the animation.
		this.Invoke(ShowBoard, 0.1f);
	}

	public void PlayWaterToGround()
	{
		animator.SetBool(animBoolUsesBoard, false);
		animator.SetTrigger(triggerChangeBoard);
		ripple.Stop();
		audioControl.SwitchToRun();
		this.Invoke(HideBoard, 0.2f);
	}

	private void ShowBoard()
	{
		ToggleBoard(true);
	}

	private void HideBoard()
	{
		ToggleBoard(false);
	}
#endregion

#region Items
	/// <summary>
	/// Idle is entered only through Reset; Run sets Running again.
	/// </summary>
	private enum State
	{
		Idle,
		Running,
		Jumping,
		SpecialJumping,
		Sliding,
		Turning,
		Flying
	}

	public void SetHeadItem(GameObject go)
	{
		headItem = go;
		go.transform.parent = headItemAnchor;
		go.transform.ResetLocal();
		// Applied after ResetLocal, so the item's local rotation is exactly the quarter turn.
		go.transform.localRotation = correction;
	}

	public void SetBoardItem(GameObject go)
	{
		// Only positions the new board; its active state is left as it was.
		board = go;
		go.transform.parent = boardItemAnchor;
		go.transform.localPosition = boardOffset;
		go.transform.localEulerAngles = boardRotation;
		go.transform.localScale = boardScale;
	}

	public void ClearItems()
	{
		// Each item is destroyed and its reference nulled, so a second call does nothing.
		if (headItem != null)
		{
			Destroy(headItem);
			headItem = null;
		}

		if (board != null)
		{
			Destroy(board);
			board = null;
		}
	}
#endregion

	public void Stop()
	{
		audioControl.StopCap();
		// Cancels every pending invoke on this component, not just the animation timers.
		CancelInvoke();
		this.StopCoroutine(UpdateCapPosition);
		ripple.Stop();
	}

	public void ToggleBoard(bool enable)
	{
		// Recorded so ToggleShopMode can restore this visibility later.
		boardEnabled = enable;
		board.SetActive(enable);
	}

	public void Reset(bool withContinue = false)
	{
		kite.enabled = false;
		CancelInvoke();
		// The position loop is not restarted here; Run restarts it.
		StopAllCoroutines();

		currentState = State.Idle;
		
		ResetCam();
		
		cameraAnimation.Play("CameraIdle");
		// Triggers are cleared before setting the reset trigger, because ResetAnimTriggers clears
		// triggerReset as well.
		ResetAnimTriggers();
		animator.SetTrigger(triggerReset);
		
		ChangeKiteModeAnimations(false);

		SetAnimatorSpeed(1);

		rocket.Toggle(false);

		currentLane = Side.Middle;
		lastPositionX = 0;
		// Ripples keep playing only when continuing a run that ended on water.
		if (withContinue && diedOnWater)
		{
			ripple.Play();
		}
		else
		{
			ripple.Stop();
		}
		tf.localPosition = initialModelPosition;
		// The lane target was set to 0 above, so the position loop will hold the character in the
		// middle lane.
		anchor.position = currentPosition = initialPosition;

		ShowRandomSlogan();

		canAngle = true;
		canSpecialJump = true;
		canPlayAdditonalCameraAnims = true;
		invulnerableFromAnim = false;

		// Restores the clip speeds that Pause sets to 0.
		cameraAnimation["CameraCloseup2"].speed = 1;
		cameraAnimation["CameraCloseupMinigame"].speed = 1;

		// Stops any shake or punch tween still running on the camera anchor, then clears its
		// rotation.
		iTween.Stop(cameraAnchor);
		cameraAnchor.transform.localRotation = Quaternion.identity;

		lossStars.Toggle(false);

		StopMinigameGlow();
		blinker.Stop();
		// ToggleBoard also sets boardEnabled to false.
		ToggleBoard(false);
	}

	public void Continue()
	{
		invulnerableFromAnim = false;
		if (diedOnWater)
		{
			Emerge();
		}
		lossStars.Toggle(false);
		// Run(true) skips the start trigger and restarts position updates. SpecialJump then stops
		// all coroutines and restarts the position loop itself.
		Run(true);
		// A continue always resumes with a spin jump, which grants the post-landing
		// invulnerability.
		SpecialJump();
	}

	private void ResetAnimTriggers()
	{
		animator.ResetTrigger(triggerChangeBoard);
		animator.ResetTrigger(triggerJump1);
		animator.ResetTrigger(triggerJump2);
		animator.ResetTrigger(triggerJumpSpin);
		animator.ResetTrigger(triggerObstacleHit);
		animator.ResetTrigger(triggerObstacleTrip);
		animator.ResetTrigger(triggerReset);
		animator.ResetTrigger(triggerSlide);
		animator.ResetTrigger(triggerStart);
		animator.ResetTrigger(triggerTurbo);
		animator.ResetTrigger(triggerTurnLeft);
		animator.ResetTrigger(triggerTurnRight);
		// The turbo and board bools are cleared too, so the animator starts on foot without turbo.
		animator.SetBool(animBoolTurbo, false);
		animator.SetBool(animBoolUsesBoard, false);
	}

	public void ScaleCoinCollider(float factor = 1f)
	{
		// Scales relative to the size captured in Awake: a factor of 1 restores it and 2 doubles
		// it.
		coinCollider.localScale = initialCoinColliderScale * factor;
	}

	public void ApproxLane()
	{
		// Snaps to the nearest lane with boundaries halfway between lanes, e.g. x = 6 becomes
		// Right.
		if (currentPosition.x < -5f)
		{
			currentLane = Side.Left;
		}
		else if (currentPosition.x > 5f)
		{
			currentLane = Side.Right;
		}
		else
		{
			currentLane = Side.Middle;
		}
	}

	private IEnumerator UpdateCapPosition()
	{
		while (true)
		{
			// The step is the gap times deltaTime times 20, capped at 45 times deltaTime; at 30
			// fps the cap is 1.5 units per frame.
			var currentMoveLimit = 1.5f * TimeManager.deltaTime * 30;
			// Example at 30 fps with x at 0 and target 10: the raw step is 10 × (1/30) × 20 ≈
			// 6.67, so it is capped at 1.5. At x = 9.5 the raw step is 0.5 × 0.667 ≈ 0.33, so the
			// motion eases into the lane.
			ChangePositionBy(Mathf.Clamp((-currentPosition.x + lastPositionX) * TimeManager.deltaTime * 20,  -currentMoveLimit, currentMoveLimit));
			yield return null;
		}
	}

	private bool shouldGlowOnSpin;

	private void MinigameAnimPointReached()
	{
		control.OrderMinigameTimeStop();
	}

	private void MinigameAnimFinished()
	{
		control.OrderMinigameCleanup();
	}

	public void MinigameFinished()
	{
		// A minigame spin ends 2 s after the minigame reports it has finished.
		this.Invoke(SpinJumpFinished, 2);
	}

	public void PlayMinigameGlow()
	{
		minigameGlow.SetActive(true);
		this.RestartCoroutine(MinigameGlow);
	}

	private IEnumerator MinigameGlow()
	{
		// The shared material is changed, so every renderer using it fades together.
		Material mat = minigameGlow.GetComponent<Renderer>().sharedMaterial;
		float time = 0;
		// Fades in over 0.3 s, holds 0.2 s, then fades out over about the same time.
		while (time <= 0.3f)
		{
			mat.SetAlpha(time / 0.3f);

			time += TimeManager.deltaTime;
			yield return null;
		}

		mat.SetAlpha(1f);
		yield return new WaitForSeconds(0.2f);

		while (time >= 0)
		{
			mat.SetAlpha(time / 0.3f);

			time -= TimeManager.deltaTime;
			yield return null;
		}
		yield return null;
		// The glow object is hidden once the fade-out ends.
		minigameGlow.SetActive(false);
		yield return null;
	}

	private void StopMinigameGlow()
	{
		this.StopCoroutine(MinigameGlow);
		minigameGlow.SetActive(false);
	}

	public GameObject minigameGlow;

	private IEnumerator JumpAnim()
	{
		yield return new WaitForSeconds(0.1f);
		if (canPlayAdditonalCameraAnims)
		{
			audioControl.PlayJump();
			if (cameraAnimation.IsPlaying("CameraToJump"))
			{
				// Stopping first makes the crossfade restart the jump clip from its beginning.
				cameraAnimation.Stop();
			}
			cameraAnimation.CrossFade("CameraToJump", 0.1f);
		}
	}

	public void ShowSlogan(string text)
	{
		CapTextBaker.Bake(text);
	}

	private void ShowRandomSlogan()
	{
		CapTextBaker.Bake(PhraseFilesManager.GetRandomSlogan());
	}

	private void ToggleTownSpeedChanging(bool enable)
	{
		if (enable)
		{
			// Runs until ToggleTownSpeedChanging(false) stops it, or until StopAllCoroutines does.
			this.StartCoroutine(ChangeTownSpeed);
		}
		else
		{
			this.StopCoroutine(ChangeTownSpeed);
			control.ChangeTownSpeed(1);
		}
	}

	private IEnumerator ChangeTownSpeed()
	{
		while (true)
		{
			// The animator's Timescale curve drives town speed every frame during a spin jump;
			// disabling resets it to 1.
			control.ChangeTownSpeed(animator.GetFloat(timescaleCurveId));
			yield return null;
		}
	}

	private CapBlinker blinker;
	private CapTimer timer;

	private void DisableInvulnerability()
	{
		invulnerableFromAnim = false;
		blinker.Stop();
	}

#region Shopping
	public void ToggleShopMode(bool enable)
	{
		if (enable)
		{
			CapTextBaker.BakeShop();
			// The shop always shows the board. Leaving the shop restores the recorded gameplay
			// visibility and resets the yaw the preview spin added.
			board.SetActive(true);
			animator.SetTrigger(triggerShopMode);
			this.StartCoroutine(ShopRotate);
		}
		else
		{
			CapTextBaker.LeaveShop();
			CapTextBaker.Bake(PhraseFilesManager.GetRandomSlogan());
			board.SetActive(boardEnabled);
			animator.SetTrigger(triggerReset);
			this.StopCoroutine(ShopRotate);
			tf.SetLocalEulerY(0);
		}
	}

	private IEnumerator ShopRotate()
	{
		while (true)
		{
			// Spins the preview at 50 degrees per second using unscaled game time.
			tf.Rotate(0, Time.deltaTime * 50, 0);
			yield return null;
		}
	}
	#endregion

	float animatorSpeedFactor = 1;
	public void SetAnimatorSpeed(float speedFactor)
	{
		// Setting 0 freezes the animator; Pause uses this.
		animatorSpeedFactor = speedFactor;
		animator.speed = animatorSpeedFactor;
	}

	public void Pause()
	{
		// Stops the position loop, freezes the two closeup clips and the animator, and pauses the
		// timer. Unpause reverses these steps and always sets the animator speed back to 1.
		this.StopCoroutine(UpdateCapPosition);
		cameraAnimation["CameraCloseup2"].speed = 0;
		cameraAnimation["CameraCloseupMinigame"].speed = 0;
		SetAnimatorSpeed(0);
		timer.Pause();
	}

	public void Unpause()
	{
		SetAnimatorSpeed(1);
		cameraAnimation["CameraCloseup2"].speed = 1;
		cameraAnimation["CameraCloseupMinigame"].speed = 1;
		this.StartCoroutine(UpdateCapPosition);
		timer.Resume();
	}

	private void MoveForward(float sideDistance, float roadDistance)
	{
		currentPosition.x += sideDistance;
		currentPosition.z += roadDistance;
	}

	private void MoveBackward(float sideDistance, float roadDistance)
	{
		currentPosition.x -= sideDistance;
		currentPosition.z -= roadDistance;
	}

	private void MoveLeft(float sideDistance, float roadDistance)
	{
		currentPosition.y += sideDistance;
		currentPosition.z += roadDistance;
	}

	private void MoveRight(float sideDistance, float roadDistance)
	{
		currentPosition.y -= sideDistance;
		currentPosition.z -= roadDistance;
	}
}
