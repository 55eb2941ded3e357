using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class DiamondGetter : MonoBehaviour {

	private static DiamondGetter instance;

	public static void Create() {
		
		if (instance == null) {
			instance = CreationHelper.SpawnScriptInstance<DiamondGetter>(PersistentAnchor.Get());
		}

	}

	public static void RefreshDiamonds() {

		if (instance) {
			instance.TryGetting();
		}

	}

	private void TryGetting() {
		if (Device.IsConnected() && User.IsRegistered()) {
			this.RestartCoroutine(Get);
		}
	}

	private string CreateRequest() {

		return Json.Serialize(Request.CreateStandard());

	}

	private IEnumerator Get() {

		string packedRequest = this.CreateRequest();

		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));

		WWW www = new WWW(WWWParams.getDiamondsURL, sendForm);

		yield return www;

		if (www.error == null && !String.IsNullOrEmpty(www.text)) {
			
			this.ParseResponse(www.text);
			
		}

		yield return null;
	}

	private void ParseResponse(string response) {

		#if ENABLE_DEBUG
		Debug.Log("Get diamonds: " + response);
		#endif

		try {

			Message responseMessage = new Message(response);

			if (responseMessage.error == null && responseMessage.serverStatusValid) {
				if (responseMessage.data.ContainsKey("diamonds_actual")) {
					int actualDiamonds = Convert.ToInt32(responseMessage.data["diamonds_actual"]);
					PlayerInfo.SetDiamonds(actualDiamonds);
				} else {
					#if ENABLE_DEBUG
					Debug.Log("Diamonds_actual not found in message");
					#endif
				}
			} else {
				#if ENABLE_DEBUG
				Debug.Log("Server error or response status invalid or data missing");
				#endif
			}

		}
		catch (Exception e) {
			#if ENABLE_DEBUG
			Debug.Log("Post error");
			Debug.Log(e.ToString());
			#endif
		}

	}

}
