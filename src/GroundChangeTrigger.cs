using UnityEngine;

// Fires an event when Hedgehog crosses one of the ground change triggers
public class GroundChangeTrigger : MonoBehaviour 
{
	public GroundType type;
	
	public static event EventExtensions.EventDelegate<GroundType> ChangeGroundEvent;
	
	/// <summary>
	/// Fires for any collider entering, without checking what it is.
	/// </summary>
	void OnTriggerEnter(Collider col)
	{
		EventExtensions.EventExtensions.Fire(ChangeGroundEvent, type);
	}
}
