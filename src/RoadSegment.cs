/*
 * A pooled road piece holding the slot and anchor transforms that the spawners fill, plus its
 * kind, which PropSpawner checks to keep banners off bridge, catwalk and balloon pieces.
 */
using UnityEngine;

public class RoadSegment : PoolItem
{
	public Type type;
	
	public Transform[] buildingSlotsLeft;
	public Transform[] buildingSlotsRight;
	
	public Transform[] propSlots;

	public Transform[] spawnableAnchors;

	public Transform[] diamondAnchors;

	public RoadSegmentItemAnchor[] itemAnchors;

	public Transform nextStraightSegmentAnchor;

	public enum Type
	{
		Plain,
		Balloon,
		Bridge,
		Catwalk,
		Hole,
		Split,
		Fork,
		CornerLeft,
		Intersection,
		LeftHole,
		RightHole,
		CornerRight,
		PlainWater,
		CornerLeftWater,
		CornerRightWater,
		PlainTown,
		CornerLeftTown,
		CornerRightTown
	}

	public Transform GetNextSegmentAnchorStraight()
	{
		return nextStraightSegmentAnchor;
	}

	/// <summary>
	/// Virtual; the base returns the straight anchor.
	/// </summary>
	public virtual Transform GetNextSegmentAnchor()
	{
		return GetNextSegmentAnchorStraight();
	}

	public Transform[] GetLeftBuildingSlots()
	{
		return buildingSlotsLeft;
	}

	public Transform[] GetRightBuildingSlots()
	{
		return buildingSlotsRight;
	}

}
