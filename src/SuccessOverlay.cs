/*
 * Shows a single success overlay with a title and message, used through static calls once Init
 * sets the instance. Showing registers it with the back handler; the hide action or back button
 * hides it and deregisters it.
 */
using UnityEngine;

public class SuccessOverlay : MonoBehaviour, IHardwareBackable
{
	public static SuccessOverlay instance;
	
	public TextMesh titleDisplay;
	public ShadowedTextMesh messageDisplay;
	
	public void Init()
	{
		instance = this;
	}
	
	public static void ShowDefault()
	{
		Show("Super!", "Świetnie, że chcesz\nz nami zagrać");
	}
	
	
	public static void Show(string title, string message)
	{
		instance.ShowInstance(title, message);
	}
	
	public void ShowInstance(string title, string message)
	{
		titleDisplay.text = title;
		// Only the message goes through FitIn; the title is set as given.
		messageDisplay.Text = message.FitIn(20, true);
		
		ToggleInstance(true);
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
	
	private void HideAction()
	{
		ToggleInstance(false);
	}
		
	public void HardwareBackAction()
	{
		ToggleInstance(false);
	}
}
