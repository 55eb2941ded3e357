using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class GameDataGetter : MonoBehaviour {

	public const string UpdateUrl = "market://details?id=com.mirerix.kapselrun2";

	private const string PrefsKey = "UpdateInfo";

	public static GameDataGetter instance;

	private bool isUpdatePending;

	private bool isWorking;
	private bool serverResponded;

	public static event Action ServerRespondedEvent;

	public static void Create() {

		instance = CreationHelper.SpawnScriptInstance<GameDataGetter>();
		instance.Init();

	}

	private void Init() {

		this.Load();

		this.TryGetting();

	}

	public bool IsReady() {
		return isWorking;
	}

	public bool IsUpdatePending() {
		return isUpdatePending;
	}

	public void TryGetting() {

		if (!isWorking) {
			
			if (Device.IsConnected() && User.IsRegistered()) {
				this.CancelInvoke(TryGetting);
				this.StartCoroutine(Get);
			} else {
				this.Reinvoke(TryGetting, WWWParams.timeToRetrySending);
				isWorking = false;
			}
		}
	}

	private string CreateRequest() {
		
		Dictionary<string, object> request = Request.CreateStandard();

		string packedJSON = Json.Serialize(request);
		
		return packedJSON;
		
	}

	private IEnumerator Get() {
		
		
		
		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW(WWWParams.getGameDataURL, sendForm);
		
		this.Reinvoke(Timeout, WWWParams.timeToRespond);

		isWorking = true;
		
		yield return www;
		
		if (www.error == null && !String.IsNullOrEmpty(www.text)) {
			
			this.ParseResponse(www.text);
			this.CancelInvoke(Timeout);
			
		} else {
			#if ENABLE_DEBUG
			Debug.LogError("GameDataGetter connection lost!");
			#endif
		}

		isWorking = false;
		
		yield return null;
	}

	private void Save() {

		SecurePrefs.SetString(PrefsKey, this.isUpdatePending ? "UpdatePending" : "UpdateNotPending");

	}

	private void Load() {
		try {
			this.isUpdatePending = SecurePrefs.GetString(PrefsKey, "UpdateNotPending") == "UpdatePending";
		} catch (Exception) {
			this.isUpdatePending = true;
		}
	}

	private void Timeout() {

		#if ENABLE_DEBUG
			Debug.LogError("GameDataGetter timed out");
		#endif

		this.StopCoroutine(Get);
		isWorking = false;
		// A network error leaves the timeout scheduled too, so either way it asks again later.
		this.Reinvoke(TryGetting, WWWParams.timeToRetrySending);

	}

	private void ParseResponse(string response) {

		//response read in message
		try {
			
			Message responseMessage = new Message(response);
			
			if (responseMessage.error == null && responseMessage.serverStatusValid) {

				Dictionary<string, object> data = responseMessage.data;

				if (data != null) {

					if (data.ContainsKey("enter_code_form_link")) {
						CodeRedeemPane.SetMinimalModeURL(data["enter_code_form_link"] as string);
					} else {
						#if ENABLE_DEBUG
						Debug.LogError("Enter code form NOT PROPERLY PARSED!");
						#endif
					}

					if (data.ContainsKey("enter_code_form_text")) {
						CodeRedeemPane.SetMinimalModeText(data["enter_code_form_text"] as string);
					} else {
						#if ENABLE_DEBUG
						Debug.LogError("Enter code form text NOT PROPERLY PARSED!");
						#endif
					}

					if (data.ContainsKey("version")) {
						int remoteVersion = Convert.ToInt32(data["version"]);

						this.isUpdatePending = remoteVersion > 3;

						this.Save();
					} else {
						#if ENABLE_DEBUG
						Debug.LogError("Version NOT FOUND in game data!");
						#endif
					}

					if (ServerRespondedEvent != null) {
						ServerRespondedEvent.Invoke();
					}

				} else {
				}

			} else {
				#if ENABLE_DEBUG
				Debug.LogError("Server error or response status invalid or data missing");
				#endif
			}
		}
		catch (Exception e) {
			#if ENABLE_DEBUG
			Debug.Log("Post error");
			Debug.LogError(e.ToString());
			#endif
		}
	}

}
