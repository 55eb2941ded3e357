using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class GPCapManager : MonoBehaviour {

	private static bool created = false;
	private static GPCapManager instance;

	private static int goldCache;
	private static int silverCache;

	//the values that are being currently sent
	private int _goldInSending;
	private int _silverInSending;

	bool waitingForResponse;

	public static void Create() {
		if (!created) {
			GameObject gpManagerObj = new GameObject("GPCapManager");
			gpManagerObj.transform.parent = PersistentAnchor.Get();

			instance = gpManagerObj.AddComponent<GPCapManager>();

			created = true;
		}	
	}

	private string CreateRequest() {

		Dictionary<string, object> request = Request.CreateStandard();

		request.Add("gold_caps", _goldInSending);
		request.Add("platinum_caps", _silverInSending);

		string packedJSON = Json.Serialize(request);

		return packedJSON;

	}

	public static void TrySending(int silver, int gold) {

		//update cache
		goldCache += gold;
		silverCache += silver;

		instance._TrySending();
	}

	private void _TrySending() {

		if (User.IsRegistered()) {

			if (Device.IsConnected() && !waitingForResponse) {
				this.StartCoroutine(TrySendingC);
			} else {
				this.Reinvoke(_TrySending, WWWParams.timeToRetrySending);
			}
		}		
	}

	//the server hasnt returned the request answer yet
	//so we are sending awaiting packages
	private IEnumerator TrySendingC() {

		//stop repeated invokes
		this.CancelInvoke(_TrySending);

		waitingForResponse = true;

		//save the values for sending from the in-passing-the-server request cache
		_goldInSending += goldCache;		//we can use += since we cleared them upon send
		_silverInSending += silverCache;

		goldCache = 0;
		silverCache = 0;

		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW(WWWParams.sendUsedCaps, sendForm);

		this.Reinvoke(Timeout, WWWParams.timeToRespond);

		yield return www;
		
		if (www.error == null && !string.IsNullOrEmpty(www.text)) {
			
			this.CancelInvoke(Timeout);
			this.ParseResponse(www.text);
			
		}
		
		else {
			#if ENABLE_DEBUG
			Debug.LogError("caps error: " + www.error + " = " + www.text);
			#endif
		}

		waitingForResponse = false;

		yield return null;
	}

	private void ParseResponse(string response) {

		//response read in message
		try {

			Dictionary<string, object> responseMessage = Json.Deserialize(response) as Dictionary<string, object>;

			if (!Hasher.IsHashOf(responseMessage["json"] as string, responseMessage["hash"] as string)) {
				throw new Exception("Malformed data");
			}

			Dictionary<string, object> messageJSON = Json.Deserialize(responseMessage["json"] as string) as Dictionary<string, object>;
			
			
			if (Convert.ToInt32(messageJSON["status"]) == 1) {

				//this is a caps current parse, not to be found in documentation

				Dictionary<string, object> data = messageJSON["data"] as Dictionary<string, object>;

				if (data.ContainsKey("gold_caps_current")) {
					PlayerInfo.GoldCaps = Convert.ToInt32(data["gold_caps_current"]);
				} else {
					PlayerInfo.GoldCaps = 0;
				}

				if (data.ContainsKey("platinum_caps_current")) {
					PlayerInfo.PlatinumCaps = Convert.ToInt32(data["platinum_caps_current"]);
				} else {
					PlayerInfo.PlatinumCaps = 0;
				}

				//update controller UI
				GameController.instance.ui.SetGoldCapCount(PlayerInfo.GoldCaps);
				GameController.instance.ui.SetPlatinumCapCount(PlayerInfo.PlatinumCaps);

				_goldInSending = 0;
				_silverInSending = 0;

				#if ENABLE_DEBUG
				Debug.LogWarning("Caps success");
				#endif

				//caps succesfully updated, try sending new cache if there is any
				//and cancel last invoke, if there was such scheduled
				//(the last invoke would be a TrySending request violating the script
				// if some big lag or network error occured)
				this.CancelInvoke(_TrySending);
				this.StopCoroutine(TrySendingC);

			} else {
				#if ENABLE_DEBUG
				Debug.LogError("Server error or response status invalid or data missing");
				#endif

				string errorMessage = messageJSON["message"] as string;

				ErrorOverlay.Show(errorMessage);
			}
			
		} catch (System.Exception e) {
			#if ENABLE_DEBUG
			Debug.Log("Caps error");
			Debug.LogError(e.ToString());
			#endif
		}
		
	}

	private void Timeout() {	//error on req

		waitingForResponse = false;

		#if ENABLE_DEBUG
		Debug.Log("Timeout, try sending again");
		#endif

		this.StopCoroutine(TrySendingC);
	}

}
