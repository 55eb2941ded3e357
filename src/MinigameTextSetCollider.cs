/*
 * Relays a trigger entry to its MinigameTextSet along with this collider's number. Init must run
 * before Toggle, which switches the cached Collider on or off.
 */
using UnityEngine;

// Responsible for reporting collision to TextSet
public class MinigameTextSetCollider : MonoBehaviour 
{
	#region Variables and properties
	
	public MinigameTextSet control;
	public int number;
	
	#region Unity methods
	
	public void Init()
	{
		col = GetComponent<Collider>();
	}
	
	void OnTriggerEnter()
	{
		control.ColliderHit(number);
	}
	
	#endregion
	
	#region Interface methods
	
	public void Toggle(bool enable)
	{
		col.enabled = enable;
	}
	
	#endregion
	
	Collider col;
	#endregion
}
