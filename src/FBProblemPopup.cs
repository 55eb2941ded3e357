/*
 * Drives a popup that lets the player log into Facebook again or log out. Toggle shows or hides
 * the single instance set by Init and registers it for hardware Back; showing it first clears
 * handlers left from an earlier attempt. Reconnect starts a login behind the loading overlay. A
 * token then goes to FBTokenChanger, whose result either closes the popup or shows an error, and
 * each handler removes itself once it fires.
 */
using UnityEngine;

/// <summary>
/// Facebook problem popup offering reconnect or logout; it shares the login and token flow with the
/// connect popup.
/// </summary>
public class FBProblemPopup : MonoBehaviour, IHardwareBackable
{
    /// <summary>
    /// Null until Init runs, and Toggle does nothing while it is null.
    /// </summary>
    static FBProblemPopup instance;

    public void Init()
    {
        instance = this;
    }

    public static void Toggle(bool enable)
    {
        if (instance)
        {
            instance.gameObject.SetActive(enable);
            if (enable)
            {
                instance.Reset();
                HardwareBackHandler.Register(instance);
            }
            else
            {
                HardwareBackHandler.Deregister(instance); 
            }
        }
    }
    
    void Reset()
    {
        FBConnection.SuccessEvent -= AccessTokenAcquired;
        FBConnection.FailEvent -= Error;
        FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
    }
    
    void Reconnect()
    {
        FBConnection.SuccessEvent += AccessTokenAcquired;
        FBConnection.FailEvent += Error;
        
        LoadingOverlay.Toggle(true);
        FBConnection.Login(true);
    }
    
    void AccessTokenAcquired()
    {
        FBConnection.SuccessEvent -= AccessTokenAcquired;
        FBConnection.FailEvent -= Error;
        FBTokenChanger.RequestCompletedEvent += TokenSendCompleted;
        // A false return means no request went out, so the completion handler is removed at once
        // and the overlay hidden.
        if (!FBTokenChanger.Send(FBConnection.GetToken()))
        {
            FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
            LoadingOverlay.Toggle(false);
            ErrorOverlay.ShowNoNet();
        }
    }
    
    void Error(string reason)
    {
        LoadingOverlay.Toggle(false);
        ErrorOverlay.Show(reason);
        FBConnection.SuccessEvent -= AccessTokenAcquired;
        FBConnection.FailEvent -= Error;
    }
    
    void TokenSendCompleted(bool success)
    {
        FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
        if (success)
            Toggle(false);
        else
            ErrorOverlay.ShowStandardError();
        LoadingOverlay.Toggle(false);
    }

    void ReconnectAction()
    {
		Reconnect();
    }

    void Logout()
    {
        LogoutRequestor.Logout();
    }

    void LogoutAction()
    {
        Logout();
    }

	/// <summary>
	/// Back is consumed with no effect, so the user must pick reconnect or logout.
	/// </summary>
	public void HardwareBackAction()
    {
    }
}
