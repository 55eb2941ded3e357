/*
 * Forwards trigger entry to the owning turn segment by zone type; only the Inside zone reports
 * exit, as the player leaving the segment.
 */
using UnityEngine;

public class TurnRoadSegmentTrigger : MonoBehaviour {
	
	public TurnRoadSegment control;
	public Type type = Type.Inside;
	
	#region Trigger
	
	/// <summary>
	/// Takes no collider argument, so any entering collider counts.
	/// </summary>
	void OnTriggerEnter()
	{
		switch (type) {
		
		case Type.Inside:
			control.PlayerEnteredSegment();
			break;
		case Type.TurnPossible:
			control.PlayerCanTurn();
			break;
		case Type.TurnThreshold:
			control.PlayerReachedTurnThreshold();
			break;
		case Type.TurnEnd:
			control.PlayerHitSidewalk();
			break;
		}
	}
	
	void OnTriggerExit()
	{
		if (type == Type.Inside) {
			control.PlayerLeftSegment();
		}
	}
	
	#endregion

	public enum Type { 
		Inside,
		TurnPossible,
		TurnThreshold,
		TurnEnd
	}
}
