/*
 * Moves the town transform: each enabled frame, Update scales speed by frame time and hands the
 * distance to the current MoveBy delegate, which shifts currentPos along one axis. Update then
 * applies currentPos and reports the distance to the controller. SetDirection, reached through
 * ChangeDirection, picks that delegate, starts an eased rotation of the parent, and re-centres the
 * town on the latest turn's turning point, so TurnEntered must have stored a turn first.
 * IncreaseBaseSpeed and ChangeSpeed recompute actualSpeed as speed times speedFactor. Stop, Pause
 * and Reset halt or restore the run.
 */
using UnityEngine;
using System.Collections;

public class Town : MonoBehaviour {

	private GameController control;
	private Transform townParent;
	public Transform town;
	
	public float speed;
	/// <summary>
	/// Speed captured at Init; Reset puts speed and actualSpeed back to it, undoing
	/// IncreaseBaseSpeed.
	/// </summary>
	private float baseSpeed;
	/// <summary>
	/// Speed that Update actually uses; it is set to speed times speedFactor by IncreaseBaseSpeed
	/// and ChangeSpeed, and SlowDownAndStop drives it toward zero for a while.
	/// </summary>
	private float actualSpeed;

	public Transform startingAnchor;
	public Transform spawnablesAnchor;
	public Transform roadsAnchor;
	public Transform buildingsAnchor;
	
	public GameObject tutorialObject;
	
	private float speedFactor = 1.0f;
	
	private TurnRoadSegment currentTurn;
	private Direction currentDirection;
	private float currentAngle;
	
	private delegate void MoveDelegate(float distanceTravelled);
	/// <summary>
	/// Movement for the current heading; SetDirection and ResetDirection swap it among the four
	/// Move methods.
	/// </summary>
	private MoveDelegate MoveBy;
	
	/// <summary>
	/// Accumulated local position of the town, changed by the Move methods and written to town
	/// every frame.
	/// </summary>
	private Vector3 currentPos = Vector3.zero;

	public Transform water;
	private Vector3 waterInitialPosition;
	/// <summary>
	/// Once the water is past this distance on x or z, MoveWater shifts it back by one tile.
	/// </summary>
	private readonly float waterTileDistance = 760.0f;
	
	public void Init(GameController control) {
		this.control = control;
		townParent = transform;
		baseSpeed = speed;
		actualSpeed = speed;
		
		// Starts disabled, so Update doesn't move the town until Run or Unpause.
		enabled = false;
		
		MoveBy = MoveForward;

		if (PlayerInfo.tutorialCompleted) {
			DestroyTutorialObjects();
		}

		waterInitialPosition = water.position;
		
		// Static event subscription; OnDestroy removes it so a destroyed Town isn't called.
		TurnRoadSegment.EnteredEvent += TurnEntered;
	}

	void OnDestroy() 
	{
		TurnRoadSegment.EnteredEvent -= TurnEntered;
	}

	public void Stop()
	{
		// Outside Bridges mode, or when the loss happened at a turn, movement halts at once;
		// otherwise speed first eases down.
		if (GameInfo.mode != GameInfo.GameMode.Bridges || control.LostAtTurn) {
			enabled = false;
		}
		else {
			StartCoroutine(SlowDownAndStop());
		}
	}
	
	private IEnumerator SlowDownAndStop()
	{
		var speedBeforeStop = actualSpeed;

		for (float time = 0.0f; time < 0.5f; time += Time.deltaTime) {
			// Lerps from the current value with t = 2*time, so speed falls fast; e.g. at time
			// 0.25, t is 0.5 and half the remaining speed goes in one frame.
			actualSpeed = Mathf.Lerp(actualSpeed, 0.0f, 2.0f*time);
			yield return null;
		}
		
		enabled = false;

		// Restores the pre-stop speed so a later Run resumes at it; Update doesn't use it
		// meanwhile because the component is already disabled.
		actualSpeed = speedBeforeStop;
	}
	
	public void Run() {
		enabled = true;
	}
	
	void Update() {
		// Distance for this frame, e.g. speed 100 over a 0.02 s frame gives 2 units.
		float distanceTravelled = actualSpeed * TimeManager.deltaTime;

		if (GameInfo.mode == GameInfo.GameMode.Kite)
		{
			distanceTravelled *= GameController.instance.kitesurfingMinigame.speedScale;
		}

		MoveBy(distanceTravelled);
		
		// Applies the moved position, and control receives the same distance for its running
		// total.
		town.localPosition = currentPos;

		control.AddDistanceTravelled(distanceTravelled);
	}
	
	private void TurnEntered(TurnRoadSegment turnSegment) 
	{
		// Reached through the static event each time a turn segment is entered; SetDirection later
		// reads this turn's turning point.
		currentTurn = turnSegment;
		
		MoveWater();
	}
	
	private void Rotate(float angle) 
	{
		currentAngle = angle;
		
		// RotateCoroutine starts from the parent's current angle, so a new rotation eases on from
		// wherever the previous one had reached.
		this.RestartCoroutine(RotateCoroutine);
	}
	
	private IEnumerator RotateCoroutine()
	{
		const float ROTATION_TIME = 0.5f;
		
		float time = 0.0f;
		float previousAngle = townParent.localEulerAngles.y;
		float progress;
		
		while ((progress = time/ROTATION_TIME) < 1.0f) {
			
			townParent.SetLocalEulerY(Ease(previousAngle, currentAngle, progress));
			
			// Time is scaled by speedFactor, so a slower factor also slows the turn; after the
			// loop, the angle snaps exactly to the target.
			time += TimeManager.deltaTime * speedFactor;
			yield return null;
		}
		
		townParent.SetLocalEulerY(currentAngle);
	}
	
	private float Ease(float start, float end, float progress) 
	{
		// Wraps the difference into the shortest signed turn, so going from 350 to 10 gives +20
		// instead of -340.
		float angle = Mathf.Repeat(end - start, 360.0f);

		if (angle > 180.0f)
		{ 
			angle -= 360.0f;
		}

		// Cosine ease: progress 0 gives start, 0.5 gives start plus half the turn, and 1 gives
		// start plus the full signed turn.
		return -angle / 2.0f * (Mathf.Cos(Mathf.PI * progress) - 1.0f) + start;
	}
	
	public void SetDirection(Direction direction) 
	{
		// Needs a turn stored by TurnEntered; its turning point is read before the position is
		// replaced below.
		Vector3 currentTownTurningPointPos = currentTurn.turningPoint.localPosition;

		currentDirection = direction;

		switch (currentDirection) {
		
		case Direction.Forward:
			Rotate(0.0f);
			MoveBy = MoveForward;
			break;
		case Direction.Backward:
			Rotate(180.0f);
			MoveBy = MoveBackward;
			break;
		case Direction.Left:
			Rotate(90.0f);
			MoveBy = MoveLeft;
			break;
		case Direction.Right:
			Rotate(-90.0f);
			MoveBy = MoveRight;
			break;
		}
		
		// Replaces x and z with the negated turning-point position, dropping any distance run past
		// the corner; y keeps its value.
		currentPos.x = -currentTownTurningPointPos.x;
		currentPos.z = -currentTownTurningPointPos.z;

		town.localPosition = currentPos;
	}
	
	public void ChangeDirection(Direction directionChange) 
	{
		// Converts a turn relative to the current heading into an absolute direction; e.g. heading
		// Left, a Left turn gives Backward and a Right turn gives Forward, while Forward or
		// Backward input passes through.
		switch (currentDirection) {
		
		case Direction.Forward:
			SetDirection(directionChange);
			break;
		case Direction.Backward:
			
			if (directionChange == Direction.Left)  {
				SetDirection(Direction.Right);
			}
			else if (directionChange == Direction.Right) {
				SetDirection(Direction.Left);
			}
			else {
				SetDirection(directionChange);
			}
			
			break;
		case Direction.Left:
			
			if (directionChange == Direction.Left)  {
				SetDirection(Direction.Backward);
			}
			else if (directionChange == Direction.Right) {
				SetDirection(Direction.Forward);
			}
			else {
				SetDirection(directionChange);
			}
			
			break;
		case Direction.Right:
			
			if (directionChange == Direction.Left)  {
				SetDirection(Direction.Forward);
			}
			else if (directionChange == Direction.Right) {
				SetDirection(Direction.Backward);
			}
			else {
				SetDirection(directionChange);
			}
			
			break;
		}
	}
	
	public void AddSegment(Transform segmentTransform) {
		segmentTransform.parent = roadsAnchor;
	}
	
	public void AddBuilding(Transform buildingTransform) {
		buildingTransform.parent = buildingsAnchor;
	}
	
	public void IncreaseBaseSpeed(int speedIncrease) 
	{
		speed += speedIncrease;
		
		// Caps speed at 170 whatever the increase.
		if (speed > 170.0f)
			speed = 170.0f;
		
		// Keeps the active factor, e.g. speed 150 with factor 0.5 runs at 75.
		actualSpeed = speed * speedFactor;
	}
	
	public void ChangeSpeed(float factor = 1.0f) 
	{
		speedFactor = factor;
		actualSpeed = speed * speedFactor;
	}
	
	private void MoveWater() 
	{
		var p = water.position;

		// Shifts only when beyond ±760 on an axis, e.g. z of -800 becomes -40; values within range
		// stay as they are.
		if (p.x > waterTileDistance ) p.x -= waterTileDistance;
		else if (p.x < -waterTileDistance) p.x += waterTileDistance;

		if (p.z > waterTileDistance) p.z -= waterTileDistance;
		else if (p.z < -waterTileDistance) p.z += waterTileDistance;

		water.position = p;
	}
	
	private void ResetDirection() {
		// Stops iTween animations on this object before both rotations snap back to zero.
		iTween.Stop(gameObject);
		
		currentDirection = Direction.Forward;
		MoveBy = MoveForward;
		
		townParent.SetEulerY(0.0f);
		town.SetLocalEulerY(0.0f);
	}
	
	
	// Reset

	public void Reset() 
	{
		// StopAllCoroutines ends any rotation or slow-down still running before the values are
		// reset.
		StopAllCoroutines();
		
		Stop();
		
		// Drops every speed increase and any speed factor.
		actualSpeed = speed = baseSpeed;
		speedFactor = 1.0f;
		
		ResetDirection();
		
		currentPos = Vector3.zero;
		town.localPosition = currentPos;
		
		water.position = waterInitialPosition;
	}
	
	public void Pause() {
		enabled = false;
	}
	
	public void Unpause() {
		enabled = true;
	}
	
	// Generic movement functionality

	void MoveForward(float distance) {
		// Forward moves the town toward negative z; the other Move methods cover the remaining
		// signs and axes.
		currentPos.z -= distance;
	}
	
	void MoveBackward(float distance) {
		currentPos.z += distance;
	}
	
	void MoveLeft(float distance) {
		currentPos.x += distance;
	}
	
	void MoveRight(float distance) {
		currentPos.x -= distance;
	}
	
	public void DestroyTutorialObjects() 
	{
		Destroy(tutorialObject);
	}
}
