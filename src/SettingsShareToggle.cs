/*
 * Acts as a touch switch for User.WantsAutoPost. Each touch release flips the setting and swaps
 * the on and off objects, and Start syncs them with the stored value.
 */
using UnityEngine;

public class SettingsShareToggle : Touchable
{
	public GameObject onObject;
	public GameObject offObject;
	
	void Start()
	{
		SetFor(User.WantsAutoPost);
	}
	
	private void Toggle(bool enable)
	{
		User.WantsAutoPost = enable;
		
		SetFor(enable);
	}
	
	private void Toggle()
	{
		Toggle(!User.WantsAutoPost);
	}
	
	private void SetFor(bool enable)
	{
		onObject.SetActive(enable);
		offObject.SetActive(!enable);
	}
	
	public override void OnTouchUp()
	{
		Toggle();
	}
}
