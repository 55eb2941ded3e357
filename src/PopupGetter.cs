/*
 * Fetches a popup for the current menu location from the server and hands any result to
 * PopupManager. One instance lives on a persistent object made by Create, which must run before
 * GetPopupForCurrentLocation. A request waits until the device is connected and the user is
 * registered, rechecking on a timer.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PopupGetter : MonoBehaviour
{
	/// <summary>
	/// Guards Create, so repeated calls make only one object.
	/// </summary>
	private static bool created = false;
	private static PopupGetter instance;

	public static void Create()
	{
		if(!created)
		{
			GameObject obj = new GameObject("PopupGetter");
			obj.transform.parent = PersistentAnchor.Get();
			instance = obj.AddComponent<PopupGetter>();

			created = true;
		}
	}

	public static void GetPopupForCurrentLocation()
	{
		instance.TryGetting();
	}

	void TryGetting()
	{
		if(Device.IsConnected() && User.IsRegistered())
			this.StartCoroutine(Get);
		else
			this.Reinvoke(TryGetting, WWWParams.timeToRetrySending);
	}

	private string CreateRequest()
	{
		var dict = Request.CreateStandard();
		// Adds the installation id, and the current location as an int under data, to the standard
		// request.
		dict.Add("installation_id", User.InstallID);
		
		var popupData = new Dictionary<string, object>();
		popupData.Add("popup_location", (int)PopupManager.currentLocation);
		
		dict.Add("data", popupData);
		
		return MiniJSON.Json.Serialize(dict);
	}
	private IEnumerator Get()
	{
		string packedRequest = CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW("https://game-api.example/api.php/getPopup", sendForm);
		yield return www;
		
		if(www.error == null && !string.IsNullOrEmpty(www.text))
		{
			ParseResponse(www.text);
		}
		
		yield return null;
	}

	private void ParseResponse(string response)
	{
		try
		{
			var data = ResponseParser.Parse(response);
			// An empty or null result means no popup. A missing popup_id becomes -1, which
			// PopupManager shows without the seen-id check; a missing required field throws and is
			// ignored.
			if(data != null && data.Count > 0)
			{
				PopupManager.ReceivedPopup(new PopupData(data.ContainsKey("popup_id") ? Convert.ToInt32(data["popup_id"]) : -1,
				                                         (PopupData.Type)                  Convert.ToInt32(data["popup_type"]),
				                                         (PopupManager.MenuLocation)       Convert.ToInt32(data["popup_location"]),
				                                         data["popup_title"] as string,
				                                         data["popup_message"] as string,
				                                         data["popup_link"] as string,
				                                         Convert.ToInt32(data["popup_fb_share_id"])));
			}
		}
		catch(Exception)
		{
		}
	}
}
