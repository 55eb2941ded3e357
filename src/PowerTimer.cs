using UnityEngine;

// Helper timer for runtime powers like rocket, double coins and magnet
public class PowerTimer : MonoBehaviour
{
	#region Variables and properties
	
	Powerups control;
	
	float time;
	
	bool notifiedRunningOut;
	
	#endregion
	
	#region Interface methods
	
	public void Init(Powerups control)
	{
		this.control = control;
		
		enabled = false;
	}
	
	// Starts and sets up the count so it can notify the powerups of completion and about the last two seconds
	public void Run(float time)
	{
		enabled = true;
		
		this.time = time;
		notifiedRunningOut = false;
	}

	// Stops and Pause simply disable this timer
	public void Stop()
	{
		enabled = false;
	}

	public void Pause ()
	{
		enabled = false;
	}
	
	public void Unpause ()
	{
		enabled = true;
	}
	
	#endregion
	
	#region Private methods
	
	// Updates time and checks for completion and notification
	void Update()
	{
		this.time -= TimeManager.deltaTime;

		if(this.time <= 0)
		{
			// Stopped before the callback so a handler that restarts the power is not disabled
			// afterwards.
			Stop();
			control.PowerRanOut();
		}
		else if(!notifiedRunningOut && this.time < 2)
		{
			control.PowerRunningOut();
			notifiedRunningOut = true;
		}
	}
	
	#endregion
}
