/*
 * Shows or hides a generic popup through Toggle. It registers with the back handler in OnEnable
 * and deregisters in OnDisable, so registration follows its active state. The back button hides
 * it.
 */
using UnityEngine;
 
public class PopupGeneric : MonoBehaviour, IHardwareBackable
{
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}
	
	// ################################################# //
	// Actions
	// ################################################# //
	
	public void HardwareBackAction()
	{
		Close();
	}
	
	void Close()
	{
		Toggle(false);
	}
	
	void OnEnable()
	{
		HardwareBackHandler.Register(this);
	}
	
	void OnDisable()
	{
		HardwareBackHandler.Deregister(this);
	}
}
