using UnityEngine;

// Spins some part of the obstacle during runtime
public class MovingObstacle : MonoBehaviour 
{
	public GameObject movingPart;
	
	/// <summary>
	/// Rotation is reset on each enable because the object is reused; the random delay up to 1
	/// second desynchronises copies.
	/// </summary>
	void OnEnable()
	{
		movingPart.transform.SetLocalEulerX(0);
		iTween.RotateTo(movingPart, iTween.Hash( "x", -90f, "islocal", true, "time", 4f, "delay", Random.value));
	}
	
	void OnDisable()
	{
		iTween.Stop(movingPart);
	}
}
