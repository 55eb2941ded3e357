/*
 * Switches the tutorial to a set step on first entry, then disables its own collider.
 */
using UnityEngine;

public class TutorialCollider : MonoBehaviour {
	
	public GameController control;
	public int stepToChangeTo;
	
	void OnTriggerEnter()
	{
		GetComponent<Collider>().enabled = false;
		control.SwitchToTutorialStep(stepToChangeTo);
	}
}
