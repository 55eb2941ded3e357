/*
 * Shows power on a tinted LevelBar. The static UpdatePower is silently skipped until Init sets the
 * instance, or when the instance or bar has been destroyed.
 */
using UnityEngine;

public class PowerDisplay : MonoBehaviour
{
	private static PowerDisplay _instance;
	
	public LevelBar bar;
	
	public void Init()
	{
		_instance = this;
		
		bar.Init(true);
	}
	
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}
	
	public static void UpdatePower(float p)
	{
		if(_instance && _instance.bar)
		{
			_instance.bar.SetLevelProgress(p);
		}
	}
}
