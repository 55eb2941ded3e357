/*
 * Shows or hides a rocket model and, while the power runs out, flickers its fume particles with a
 * repeating Invoke every 0.1–0.25 s. Turning the flicker off cancels that loop and leaves the
 * fumes playing.
 */
using UnityEngine;

public class Rocket : MonoBehaviour
{
	#region Variables and properties
	
	public ParticleSystem fumes;
	
	bool fumesEnabled = false;
	
	#endregion
	
	#region Events
	
	#endregion
	
	#region Interface methods
	
	// If toggled to off, should reset all
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		ToggleRunningOut(false);
	}
	
	// Executed when rocket is started/stopped running out
	public void ToggleRunningOut(bool enable)
	{
		if (enable)
		{
			ToggleFumes();
		}
		else
		{
			CancelInvoke();
			
			fumesEnabled = true;
			fumes.Play();
		}
	}
	
	#endregion
	
	#region Private methods
	
	public void ToggleFumes()
	{
		fumesEnabled = !fumesEnabled;
		
		if (fumesEnabled)
		{
			fumes.Play();
		}
		else
		{
			fumes.Stop();
		}
		
		this.Invoke(ToggleFumes, Random.Range(0.1f, 0.25f));
	}
	
	#endregion
}
