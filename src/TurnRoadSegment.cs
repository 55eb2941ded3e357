/*
 * A road segment that ends a run and has up to three exits (straight, left and right); which exits
 * are set decides whether a turn is possible and whether the segment is final. Trigger callbacks
 * are turned into static events, so a listener such as the town subscribes once for all turn
 * segments. The turning point is moved to the segment's parent on enable and put back under the
 * segment before base removal.
 */
using UnityEngine;
using EventExtensions;

public class TurnRoadSegment : RoadSegment {

	public Transform nextLeftSegmentAnchor;
	public Transform nextRightSegmentAnchor;
	public Transform turningPoint;
	
	public bool shouldCleanAfterItself;
	
	/// <summary>
	/// Lets TurnMissedEvent fire only once until Reset clears it.
	/// </summary>
	private bool hasReachedThreshold;
	
	private readonly bool loggingEnabled = false;

	public static event EventExtensions.EventDelegate<TurnRoadSegment> EnteredEvent;
	public static event EventExtensions.EventDelegate TurnAvailableEvent; 
	public static event EventExtensions.EventDelegate TurnMissedEvent;            
	public static event EventExtensions.EventDelegate SidewalkReachedEvent;  
	public static event EventExtensions.EventDelegate FinalTurnExitedEvent;
	
	void OnEnable() 
	{
		// Reparents the turning point beside the segment instead of under it.
		turningPoint.parent = transform.parent;
	}

	public override void Reset() 
	{
		shouldCleanAfterItself = false;
		hasReachedThreshold = false;
	}

	public Transform GetNextSegmentAnchorLeft() 
	{
		return nextLeftSegmentAnchor;
	}

	public Transform GetNextSegmentAnchorRight() 
	{
		return nextRightSegmentAnchor;
	}

	public override Transform GetNextSegmentAnchor() 
	{
		// Prefers the straight exit, then left, then right, and returns null if none is set.
		if (nextStraightSegmentAnchor != null) {
			return nextStraightSegmentAnchor;
		}
		else if (nextLeftSegmentAnchor != null) {
			return nextLeftSegmentAnchor;
		}
		else if (nextRightSegmentAnchor != null) {
			return nextRightSegmentAnchor;
		}
		else 
			return null;
	}

	/// <summary>
	/// Forward and Backward both map to the straight exit.
	/// </summary>
	public Transform GetNextSegmentAnchor(Direction direction) {
		if (direction == Direction.Left) {
			return nextLeftSegmentAnchor;
		}
		else if (direction == Direction.Right) {
			return nextRightSegmentAnchor;
		}
		else
			return nextStraightSegmentAnchor;
	}

	public bool CanTurnLeft() 
	{
		return nextLeftSegmentAnchor != null;
	}

	public bool CanTurnRight() 
	{
		return nextRightSegmentAnchor != null;
	}

	public bool CanTurn() 
	{
		return CanTurnLeft() || CanTurnRight();
	}

	public bool IsFinal() 
	{
		// A turn with no straight exit is final, so the player must turn.
		return nextStraightSegmentAnchor == null;
	}

	public Vector3 TurnPointTownPosition() 
	{
		// Turns the point's world position into the street parent's space.
		return transform.parent.InverseTransformPoint(turningPoint.position);
	}

	public void PlayerEnteredSegment() 
	{
		// The events are static, so each handler hears every turn segment.
		EnteredEvent.Fire(this);
	}

	public void PlayerCanTurn() 
	{
		TurnAvailableEvent.Fire();
	}

	public void PlayerReachedTurnThreshold() 
	{
		if (!hasReachedThreshold) {
			TurnMissedEvent.Fire();
			hasReachedThreshold = true;
		}
	}

	public void PlayerHitSidewalk() 
	{
		SidewalkReachedEvent.Fire();
	}

	public void PlayerLeftSegment() 
	{
		// Only a segment flagged to clean after itself reports its exit; Reset clears the flag.
		if (shouldCleanAfterItself) 
		{
			FinalTurnExitedEvent.Fire();
		}
	}

	public override void Remove() 
	{
		// Reattaches the turning point before base removal so it goes with the segment.
		turningPoint.parent = transform;
		
		base.Remove();
	}
}
