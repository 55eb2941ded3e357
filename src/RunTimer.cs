using UnityEngine;

// Running time timer that informs the control about each passing minute
public class RunTimer : MonoBehaviour 
{
	#region Variables and properties
	
	GameController control;
	
	public float time;
	float minuteTimer;
	
	#endregion
	
	#region Interface methods
	
	public void Init(GameController control)
	{
		this.control = control;
		
		enabled = false;
	}
	
	public void Run()
	{
		enabled = true;
		time = 0;
		minuteTimer = 60;
	}
	
	public void Stop()
	{
		enabled = false;
	}
	
	public void Pause()
	{
		enabled = false;
	}
	
	public void Unpause()
	{
		enabled = true;
	}
	
	#endregion
	
	#region Private methods
	
	void Update()
	{
		time += TimeManager.deltaTime;

		// Run sets minuteTimer to 60, so MinutePassed fires every 60 seconds of the run.
		if((minuteTimer -= TimeManager.deltaTime) <= 0)
		{
			control.MinutePassed();
			// Whole minutes run: 125 seconds gives 2.
			Achievements.TryUnlocking(Achievements.Type.RunTime, time.ToFloorInt() / 60, true);
			minuteTimer = 60;
		}
	}
	
	#endregion
}
