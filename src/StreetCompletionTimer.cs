using UnityEngine;

// Car completion timer used during tutorial
public class StreetCompletionTimer : MonoBehaviour 
{
	#region Variables and properties
	
	GameController control;
	
	float currentTime;
	
	#endregion
	
	#region Unity methods
	
	public void Init(GameController control)
	{
		this.control = control;
		
		enabled = false;
	}
	
	// Reset and continue timer ticking
	public void Restart()
	{
		currentTime = 0;
		enabled = true;
	}
	
	// Reset and pause timer ticking
	public void RestartPaused()
	{
		currentTime = 0;
		enabled = false;
	}
	
	void Update()
	{
		currentTime += TimeManager.deltaTime;
		
		// Times out after 20 seconds of unpaused play.
		if(currentTime > 20)
		{
			TimedOut();
		}
	}
	
	#endregion
	
	#region Interface methods
	
	// Disable the timer and notify the control
	public void TimedOut()
	{
		enabled = false;
		control.StreetTimeout();
	}
	
	public void Pause()
	{
		enabled = false;
	}
	
	public void Unpause()
	{
		enabled = true;
	}
	
	// Stop ticking
	public void Stop()
	{
		enabled = false;
	}
	
	#endregion
}
