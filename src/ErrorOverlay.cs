/*
 * Shows one error message on a single overlay. Pressing confirm or the hardware back button hides
 * it and fires one of two static events, depending on whether a named action was attached when it
 * was shown. Init must run before any static Show, Hide or Toggle call, because those calls go
 * through the static instance. The pending action name is static, so it is shared across calls.
 * While suppressErrors is set, toggling changes neither visibility nor back-button registration,
 * but the message text is still written.
 */
using UnityEngine;
using EventExtensions;

public class ErrorOverlay : MonoBehaviour, IHardwareBackable
{
	public static ErrorOverlay instance;
	
	/// <summary>
	/// When true, ToggleInstance does nothing, so both showing and hiding leave visibility and
	/// back-handler registration unchanged.
	/// </summary>
	public static bool suppressErrors;
	
	public static event EventDelegate AcceptedEvent;
	public static event EventDelegate<string> AcceptedWithActionEvent;
	
	public ShadowedTextMesh errorMessageDisplay;
	
	/// <summary>
	/// An empty or null value means no action, and ConfirmAction then fires AcceptedEvent instead
	/// of AcceptedWithActionEvent.
	/// </summary>
	private static string acceptActionName;
	
	public void Init()
	{
		instance = this;
	}
	
	// ################################################# //
	// Show/Hide
	// ################################################# //
	
	public static void Show(string errorMessage, string actionName)
	{
		acceptActionName = actionName;
		instance.InstanceShow(errorMessage);
	}
	
	public static void Show(string errorMessage)
	{
		acceptActionName = string.Empty;
		instance.InstanceShow(errorMessage);
	}
	
	/// <summary>
	/// ShowNoNet and ShowStandardError leave acceptActionName as it is, so an action set by an
	/// earlier Show(message, action) stays pending.
	/// </summary>
	public static void ShowNoNet()
	{
		instance.InstanceShow("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
	}
	
	public static void ShowStandardError()
	{
		instance.InstanceShow("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
	}
	
	private void InstanceShow(string errorMessage)
	{
		errorMessageDisplay.Text = errorMessage.FitIn(20, true);
		
		ToggleInstance(true);
	}
	
	public static void Hide()
	{
		instance.InstanceHide();
		acceptActionName = string.Empty;
	}
	
	private void InstanceHide()
	{
		ToggleInstance(false);
	}
	
	// ################################################# //
	// Actions
	// ################################################# //
	
	public void ConfirmAction()
	{
		InstanceHide();
		
		// Cleared before firing so a later plain show does not reuse the action, while a listener
		// may show the overlay again with a new one.
		string actionName = acceptActionName;
		acceptActionName = string.Empty;
		
		if(!string.IsNullOrEmpty(actionName))
		{
			AcceptedWithActionEvent.Fire(actionName);
		}
		else
		{
			AcceptedEvent.Fire();
		}
	}
	
	
	public static void Toggle(bool enable)
	{
		instance.ToggleInstance(enable);
	}
	
	public void ToggleInstance(bool enable)
	{
		if(!suppressErrors)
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
	}
	
	/// <summary>
	/// The back button behaves exactly like confirming, so it fires one of the accept events.
	/// </summary>
	public void HardwareBackAction()
	{
		ConfirmAction();
	}
}
