/*
 * Holds a single loading overlay that is shown or hidden through the static Toggle once Init has
 * set the instance. While shown it is registered with HardwareBackHandler, but its back action
 * does nothing.
 */
using UnityEngine;

public class LoadingOverlay : MonoBehaviour, IHardwareBackable
{
	public static LoadingOverlay instance;

	public void Init()
	{
		instance = this;
	}
	
	public static void Toggle(bool enable)
	{
		instance.ToggleInstance(enable);
	}
	
	public void ToggleInstance(bool enable)
	{
		gameObject.SetActive(enable);
		
		if(enable)
		{
			HardwareBackHandler.Register(this);
		}
		else
		{
			HardwareBackHandler.Deregister(this);
		}
	}
	
	public void HardwareBackAction()
	{
	}
}
