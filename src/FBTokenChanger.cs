using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;
using System;

public class FBTokenChanger : MonoBehaviour {

	public static event EventExtensions.EventDelegate<bool> RequestCompletedEvent;

	public static bool created = false;
	public static FBTokenChanger instance;
	private static string token;

	public static void Create() {
		if (!created) {
			GameObject newTokenSenderObj = new GameObject("FBTokenChanger");
			newTokenSenderObj.transform.parent = PersistentAnchor.Get();

			FBTokenChanger newTokenSender = newTokenSenderObj.AddComponent<FBTokenChanger>();
			newTokenSender.Init();


			created = true;
		}		
	}

	public static bool Send(string newToken) {

		token = newToken;

		return instance.TrySending();
	}

	private void Init() {
		instance = this;
	}

	//returns if it could begin sending the request
	private bool TrySending() {

		if (User.IsRegistered() && Device.IsConnected()) {
			this.StartCoroutine(Get);

			return true;
		} else {
			return false;
		}

	}

	private string CreateRequest() {

		Dictionary<string, object> request = new Dictionary<string, object>();

		request.Add("user_id", User.ID);

		Dictionary<string, object> data = new Dictionary<string, object>();

		data.Add("access_token", token);

		request.Add("data", data);

		string packedJSON = Json.Serialize(request);

		return packedJSON;

	}

	private IEnumerator Get() {
		
		
		
		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW(WWWParams.fbUpdateAccessToken, sendForm);
		
		yield return www;
		
		if (www.error == null && !string.IsNullOrEmpty(www.text)) {
			
			this.ParseResponse(www.text);
			
		}
		
		else {
			#if ENABLE_DEBUG
			Debug.LogError("FB error: " + www.error + " = " + www.text);
			#endif
			EventExtensions.EventExtensions.Fire(FBTokenChanger.RequestCompletedEvent, false);
		}
		
		
		yield return null;
	}

	private void ParseResponse(string response) {

		try {

			ResponseParser.Parse(response);

			EventExtensions.EventExtensions.Fire(FBTokenChanger.RequestCompletedEvent, true);

		}
		catch (Exception) {

			EventExtensions.EventExtensions.Fire(FBTokenChanger.RequestCompletedEvent, false);

		}

	}


	public static void Reset() {
		instance.StopAllCoroutines();
	}
}
