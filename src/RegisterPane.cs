/*
 * Drives registration by nickname or by Facebook and shows loading, error and success states. Init
 * subscribes to the Facebook and registration events, and OnDestroy unsubscribes from them. A
 * Facebook attempt starts a 60-second timeout, which every success and failure handler cancels. If
 * the timeout fires, the Facebook work is cleared and a connection error is shown. When
 * confirmation is required, the popup either sends the pending install id change or fails the
 * pending registration directly.
 */
using UnityEngine;

public class RegisterPane : MonoBehaviour, IHardwareBackable
{
	public UIControl control;

	public NickRegistration registration;
	public GameObject error;
	public TextMesh errorDisplay;

	public NickChooser nickChooser;

	public Renderer eulaCheckmark;
	private bool eulaAccepted;

	public GameObject regWithLogoutPopup;

	public GameObject forceLoggedOutPopup;

	public FBAllowPostingPopup allowPostingPopup;
	
	public void Init()
	{
		FBConnection.SuccessEvent += FBFinished;
		FBConnection.FailEvent += FBError;

		NickRegistration.SuccessEvent += RegistrationSuccessful;
		NickRegistration.FailEvent += RegistrationFailed;
		NickRegistration.ConfirmationRequiredEvent += ShowConfirmationPopup;
	}
	void OnDestroy()
	{
		FBConnection.SuccessEvent -= FBFinished;
		FBConnection.FailEvent -= FBError;

		NickRegistration.SuccessEvent -= RegistrationSuccessful;
		NickRegistration.FailEvent -= RegistrationFailed;
		NickRegistration.ConfirmationRequiredEvent -= ShowConfirmationPopup;
	}

	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);

		if(enable){
			HardwareBackHandler.Register(this);
		}
		else{
			HardwareBackHandler.Deregister(this);
		}
	}

	public void CancelledNick()
	{}
	/// <summary>
	/// Shows loading and starts registration. The result comes back through RegistrationSuccessful
	/// or RegistrationFailed.
	/// </summary>
	public void AcceptedNick(string nick)
	{
		ShowLoading();
		registration.RegisterNick(nick);
	}
	public void AcceptNickAction()
	{
		// The nick is accepted only while the keyboard is hidden.
		if(!TouchScreenKeyboard.visible){
			AcceptedNick(nickChooser.nick);
		}
	}

	void FBFinished()
	{
			// A Facebook login leads to a Facebook registration only when the user has no Facebook
			// link yet.
			if(!User.HasFB()){
				registration.RegisterFB(FBConnection.GetMail(), FBConnection.GetToken());
			}
	}
	void FBError(string reason)
	{
		ShowError(reason);
		this.CancelInvoke(Timeout);
	}

	void RegistrationSuccessful()
	{
		BillboardGetter.GetBillboards();

		LoadingOverlay.Toggle(false);
		GameDataGetter.instance.TryGetting();
		UIControl.instance.fbAskConnectPopup.Init();

		// Billboards, game data and the connect popup are set up even when the pane is hidden. The
		// switch to the main overlay happens only while the pane is active.
		if(gameObject.activeSelf){
			Toggle(false);
			control.ToggleMainOverlay(true);

			if(!PlayerInfo.comicShown)
				control.ShowComic();
		}
	
		this.CancelInvoke(Timeout);
	}

	void RegistrationFailed(string reason)
	{
		ShowError(reason);
		this.CancelInvoke(Timeout);
	}

	void ShowConfirmationPopup()
	{
		regWithLogoutPopup.SetActive(true);
	}

	void ShowLoading()
	{
		LoadingOverlay.Toggle(true);
		error.SetActive(false);
		SuccessOverlay.Toggle(false);
	}

	public void ShowError(string reason)
	{
		LoadingOverlay.Toggle(false);

		// Errors go to the inline label, fitted to 35 characters, when the pane is visible.
		// Otherwise they go to the global error overlay, fitted to 25 characters.
		if(gameObject.activeSelf){
			error.SetActive(true);
			errorDisplay.text = reason.FitIn(35, false);
		}
		else{
			ErrorOverlay.Show(reason.FitIn(25, false));
		}

		SuccessOverlay.Toggle(false);
	}
	public void ShowSuccess()
	{
		LoadingOverlay.Toggle(false);

		error.SetActive(false);
		if(gameObject.activeSelf){
			SuccessOverlay.Toggle(true);
			Toggle(false);
			control.ToggleMainOverlay(true);

			if(!PlayerInfo.comicShown)
				control.ShowComic();
		}

		this.CancelInvoke(Timeout);
	}

	public void ErrorConfirmed()
	{
		error.SetActive(false);
		// The pane closes after an error is confirmed if the device is still offline.
		if(!Device.IsConnected()){
			Toggle(false);
		}
	}

	public void RegisterFBAction()
	{
		// The rules checkbox is required only from users who are not yet registered.
		if(!User.IsRegistered() && !eulaAccepted){
			ShowError("MUSISZ ZAAKCEPTOWAĆ REGULAMIN");
		}
		else if(Device.IsConnected()){
			ShowLoading();
			this.Reinvoke(Timeout, 60.0f);
			FBConnection.Login(true);
		}
		else{
			ShowError("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
	}

	void Timeout()
	{
		FBConnection.ClearWorking();
		ShowError("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
	}
	
	void InstallIDRequestCompleted(bool success)
	{
		// Unsubscribes first, so the handler runs once per confirmation. This also holds when
		// ConfirmRegWithLogoutAction calls it directly after a failed send.
		InstallIDChanger.RequestCompletedEvent -= InstallIDRequestCompleted;
		if(success){
			registration.AcceptPendingData();
		}
		else{
			registration.FailRegistration();
		}
	}

	public void RegisterNickAction()
	{
		if(Device.IsConnected()){
			AcceptedNick(string.Empty);
		}
		else{
			ShowError("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
		}
	}

	void EULAToggleAction()
	{
		eulaAccepted = !eulaAccepted;
		eulaCheckmark.enabled = eulaAccepted;
	}
	void EULAShowAction()
	{
		Application.OpenURL("https://kapselrun2.example/pl/Zasady-konkursu");
	}

	void ConfirmRegWithLogoutAction()
	{
		regWithLogoutPopup.SetActive(false);
		LoadingOverlay.Toggle(true);

		InstallIDChanger.RequestCompletedEvent += InstallIDRequestCompleted;
		// A false return means the request never started, so the failure path runs at once instead
		// of waiting for the event.
		if(!InstallIDChanger.Send(registration.pendingRegData.id, registration.
			pendingInstallID)){
			InstallIDRequestCompleted(false);
		}
	}
	void CancelRegWithLogoutAction()
	{
		regWithLogoutPopup.SetActive(false);
		registration.FailRegistration();
	}

	void HideLoggedOutPopupAction()
	{
		forceLoggedOutPopup.SetActive(false);
	}

	public void HardwareBackAction()
	{
		// Back only dismisses the forced-logout popup and otherwise does nothing.
		if(forceLoggedOutPopup.activeSelf){
			forceLoggedOutPopup.SetActive(false);
		}
	}
}
