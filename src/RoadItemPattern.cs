using UnityEngine;

// Pattern used by RoadItemPatternManager that positions small obstacle and coins
public class RoadItemPattern : MonoBehaviour 
{
	#region Variables and properties
	
	/// <summary>
	/// Lays out one road item set; lanes sit at x = -10, 0 and 10.
	/// </summary>
	public Transform coinAnchor;
	public Transform[] coinSlots;
	public Transform smallObstacleSlot;
	
	// Rotation to add to Hedgehog so he is standing straight on the obstacle
	public float addedRotation;
	
	// Side checker
	[System.NonSerialized] public Side currentObstacleSide;
	
	#endregion
	
	#region Interface methods
	
	// Moves coins without changing the pattern
	public void MoveCoinsLeft()
	{
		coinAnchor.SetLocalPositionX(-10);
	}
	
	public void MoveCoinsMiddle()
	{
		coinAnchor.SetLocalPositionX(0);
	}
	
	public void MoveCoinsRight()
	{
		coinAnchor.SetLocalPositionX(10);
	}
	
	// Repositions small obstacle depending on the side it is on
	public void MoveSmallObstacleLeft()
	{
		currentObstacleSide = Side.Left;
		// The left lane uses rotation -90 and the right 90 so the Hedgehog stands straight on the
		// obstacle.
		smallObstacleSlot.SetLocalPositionX(-10);
		addedRotation = -90;
	}
	
	public void MoveSmallObstacleRight()
	{
		currentObstacleSide = Side.Right;
		smallObstacleSlot.SetLocalPositionX(10);
		addedRotation = 90;
	}
	
	public void MoveSmallObstacleMid()
	{
		currentObstacleSide = Side.Middle;
		smallObstacleSlot.SetLocalPositionX(0);
		addedRotation = 0;
	}
	
	// Move coins and obstacle together
	public void MoveEverything(Side side)
	{
		switch(side)
		{
		case Side.Left:
			MoveCoinsLeft();
			MoveSmallObstacleLeft();
			break;
		case Side.Middle:
			MoveCoinsMiddle();
			MoveSmallObstacleMid();
			break;
		case Side.Right:
			MoveCoinsRight();
			MoveSmallObstacleRight();
			break;
		}
	}
	
	// Is the obstacle in the middle
	public bool IsObstacleMid()
	{
		// Reads the side last set by a Move call; before any call it holds the enum's default
		// value.
		return currentObstacleSide == Side.Middle;
	}
	
	#endregion
}
