using UnityEngine;

// Collider object for an obstacle responsible for sending events about hiding it
public class ObstacleTrigger : MonoBehaviour 
{
	#region Variables and properties
	
	public Obstacle parent;
	public bool frontCollider;
	
	#endregion
	
	#region Private methods
	
	/// <summary>
	/// Forwards any trigger contact to the owning obstacle; the flag says which face was hit.
	/// </summary>
	void OnTriggerEnter()
	{
		parent.ObstacleGotHit(frontCollider);
	}
	
	void OnTriggerExit()
	{
		parent.ObstacleExited();
	}
	
	#endregion
}
