/*
 * Shows either the connected or the not-connected Facebook group, and hides both while a game is
 * playing or paused. It refreshes on enable and whenever User.LoggedIntoFB fires; the subscription
 * lasts from Awake to OnDestroy, even while the pane is hidden. The back button closes the logout
 * confirmation if it is open, and otherwise hides the pane. Logout asks for confirmation before
 * LogoutRequestor.Logout runs.
 */
using UnityEngine;

public class SettingsPane : MonoBehaviour, IHardwareBackable
{
	public GameObject logoutPopup;
	
	public GameObject fbSettingsConnectedGroup;
	public GameObject fbSettingsNotConnectedGroup;
	public GameObject steeringSettings;
	public GameObject qualitySettings;
	public GameObject fpsObject;
	
	public Transform anchorAfterFB;
	public Transform anchorAfterQuality;
	
	void Awake()
	{
		User.LoggedIntoFB += LoggedIntoFB;
	}
	
	void OnDestroy()
	{
		User.LoggedIntoFB -= LoggedIntoFB;
	}
	
	void OnEnable()
	{
		Refresh();
	}
	
	private void LoggedIntoFB()
	{
		Refresh();
	}
	
	private void Refresh()
	{
		if(GameController.instance.IsPlaying() || GameController.instance.IsPaused())
		{
			fbSettingsConnectedGroup.SetActive(false);
			fbSettingsNotConnectedGroup.SetActive(false);
		}
		else
		{
			if(User.HasFB())
			{
				fbSettingsConnectedGroup.SetActive(true);
				fbSettingsNotConnectedGroup.SetActive(false);
			}
			else
			{
				fbSettingsConnectedGroup.SetActive(false);
				fbSettingsNotConnectedGroup.SetActive(true);
			}
		}
		
		// Steering sits at the quality block's position plus anchorAfterQuality's offset. For
		// example, a quality position of (0,1,0) and an anchor of (0,-0.5,0) give (0,0.5,0).
		steeringSettings.transform.localPosition = anchorAfterQuality.localPosition + qualitySettings.transform.localPosition;
	}
	
	public void Toggle(bool enable)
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
		// A back press while the logout popup is open only closes that popup, leaving the pane
		// shown.
		if(logoutPopup.activeSelf)
		{
			HideLogoutPopup();
		}
		else
		{
			Toggle(false);
		}
	}
	
	// ####################################################################### //
	// Actions
	// ####################################################################### //
	
	private void LogoutAction()
	{
		logoutPopup.SetActive(true);
	}
	
	private void ConfirmLogoutAction()
	{
		logoutPopup.SetActive(false);
		LogoutRequestor.Logout();
	}
	
	private void HideLogoutPopup()
	{
		logoutPopup.SetActive(false);
	}
}
