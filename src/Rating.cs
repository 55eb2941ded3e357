/*
 * Shows a rating popup from Start when the saved state is below 2, the device is connected, the
 * user is registered and the player is at level 3 or higher. The state is 0 by default, 1 after
 * postponing, 2 after rating and 3 after refusing. Only 0 and 1 let the popup return on a later
 * start.
 */
using UnityEngine;
using System;

public class Rating : MonoBehaviour, IHardwareBackable
{
	const string prefsKey = "Rating";
	const string appBundle = "com.example.kapselrun2";
	const string appStoreID = "APP_STORE_ID";

	public GameObject popup;

	void Start()
	{
		Load();
	}

	void Load()
	{
		int state = PlayerPrefs.GetInt(prefsKey, 0);
		if(state < 2 && Device.IsConnected() && User.IsRegistered() && 
			PlayerInfo.Level >= 3){
			TogglePopup(true);
		}
	}
	void Save(int state)
	{
		PlayerPrefs.SetInt(prefsKey, state);
	}

	void Rate()
	{
		// The rated state is saved before the store link opens, so it is kept whatever the link
		// does.
		Save(2);
		string url = String.Empty;

		url = "market://details?id="+appBundle;

		
		if(!string.IsNullOrEmpty(url)) {
			Application.OpenURL(url);
		}
	}

	void TogglePopup(bool enable)
	{
		popup.SetActive(enable);

		if(enable){
			HardwareBackHandler.Register(this);
		}
		else{
			HardwareBackHandler.Deregister(this);
		}
	}

	void RateAction()
	{
		TogglePopup(false);
		Rate();
	}
	void DelayRateAction()
	{
		TogglePopup(false);
		Save(1);
	}
	void NeverRateAction()
	{
		TogglePopup(false);
		Save(3);
	}

	/// <summary>
	/// The back button counts as postponing, so the popup can come back later.
	/// </summary>
	public void HardwareBackAction()
	{
		DelayRateAction();
	}
}
