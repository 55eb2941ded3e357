using UnityEngine;

// Special trigger for balloon obstacle that can be popped during minigames
public class BalloonObstacleTrigger : RoadObstacleTrigger 
{
	public Renderer balloon;
	
	void OnTriggerEnter()
	{
		// During the order minigame the balloon just pops out of view instead of counting as a
		// hit.
		if(GameController.instance.orderMinigameActive)
		{
			balloon.enabled = false;
		}
		else
		{
			FireEvent();
		}
	}
	
	void OnDisable()
	{
		// Restores the popped balloon so a reused obstacle is visible again.
		if(!balloon.enabled)
			balloon.enabled = true;
	}
}
