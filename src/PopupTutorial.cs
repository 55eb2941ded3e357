/*
 * Shows a tutorial popup with a "do not show again" check mark, saved to PlayerPrefs under
 * PREFS_KEY when the popup closes through the back button. ShouldShow reads that key and treats a
 * missing key as shown. Back-handler registration follows the enabled state.
 */
using UnityEngine;
 
public class PopupTutorial : MonoBehaviour, IHardwareBackable
{
	public Renderer checkMark;
	public string PREFS_KEY = "ShowBridgeTutorial";
	
	public bool ShouldShow()
	{
		return PlayerPrefs.GetInt(PREFS_KEY, 1) != 0;
	}
	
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
		// A checked mark stores 0, so ShouldShow returns false afterwards; an unchecked mark
		// stores 1.
		PlayerPrefs.SetInt(PREFS_KEY, checkMark.enabled ? 0 : 1);
		PlayerPrefs.Save();
		
		Toggle(false);
	}
	
	void CheckToggle()
	{
		// XOR with true flips the flag.
		checkMark.enabled ^= true;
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
