using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class LogoutRequestor : MonoBehaviour {

	public static event EventExtensions.EventDelegate LogoutSuccessfulEvent;

	private static LogoutRequestor instance;
	private static bool created = false;

	private bool waitingForResponse;
	
	public static void Create() {
		if (!created) {
			GameObject logoutObj = new GameObject("LogoutRequestor");
			logoutObj.transform.parent = PersistentAnchor.Get();
			
			instance = logoutObj.AddComponent<LogoutRequestor>();
			
			created = true;
		}	
	}

	public static void Logout() {

		instance.TrySending();

	}

	private IEnumerator Get() {

		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW(WWWParams.logoutURL, sendForm);
		
		this.Reinvoke(Timeout, WWWParams.timeToRespond);

		waitingForResponse = true;

		LoadingOverlay.Toggle(true);
		
		yield return www;
		
		if (www.error == null && !string.IsNullOrEmpty(www.text)) {

			this.ParseResponse(www.text);

			this.CancelInvoke(Timeout);

		}
		
		else {
			this.CancelInvoke(Timeout);
			LoadingOverlay.Toggle(false);
			ErrorOverlay.ShowNoNet();
		}

		waitingForResponse = false;
		
		yield return null;
	}

	private string CreateRequest() {
		
		Dictionary<string, object> request = Request.CreateStandard();
		request.Add("installation_id", User.InstallID);

		string packedJSON = Json.Serialize(request);
		
		return packedJSON;
		
	}
	
	private void Timeout() {	//error on req
		#if ENABLE_DEBUG
		Debug.Log("LOT Timeout, try sending again");
		#endif

		this.StopCoroutine(Get);
		waitingForResponse = false;
		LoadingOverlay.Toggle(false);
		ErrorOverlay.ShowStandardError();
	}

	private void TrySending() {
		
		if (Device.IsConnected() && !waitingForResponse) {
			this.StartCoroutine(Get);
			this.CancelInvoke(TrySending);
		} else {
			ErrorOverlay.ShowStandardError();
		}
		
	}

	private void ParseResponse(string response) {
		
		LoadingOverlay.Toggle(false);
		
		//response read in message
		try {
			
			Dictionary<string, object> responseMessage = Json.Deserialize(response) as Dictionary<string, object>;

			if (!Hasher.IsHashOf(responseMessage["json"] as string, responseMessage["hash"] as string)) {
				throw new Exception("Malformed data");
			}

			Dictionary<string, object> messageJSON = Json.Deserialize(responseMessage["json"] as string) as Dictionary<string, object>;

			if (Convert.ToInt32(messageJSON["status"]) == 1) {

				LogoutRequestor.LogoutSucceeded();

			} else {
				
				string errorMessage = messageJSON["message"] as string;
				
				ErrorOverlay.Show(errorMessage);
			}
		}
		catch (Exception) {
			
			ErrorOverlay.Show("WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
		}
		
	}

	//this function does not directly log the user out, but should only 
	//be invoked when the server decides we've been logged out.
	//used internally to also logout automatically in such cases
	public static void LogoutSucceeded() {

		Global.Reset(true);
		
		FBProblemPopup.Toggle(false);

		EventExtensions.EventExtensions.Fire(LogoutSuccessfulEvent);

	}

}
