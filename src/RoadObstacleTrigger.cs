/*
 * On any trigger contact, raises the static HitEvent with the hit animation point and the front
 * flag.
 */
using UnityEngine;
using EventExtensions;

public class RoadObstacleTrigger : MonoBehaviour
{

	public bool front;

	public Transform hitAnimPoint;

	void OnTriggerEnter()
	{
		FireEvent();
	}	

	protected void FireEvent()
	{
		HitEvent.Fire(hitAnimPoint, front);
	}

	public static event EventExtensions.EventDelegate<Transform, bool> HitEvent;
}
