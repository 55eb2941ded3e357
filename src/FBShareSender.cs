using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class FBShareSender : MonoBehaviour {

	public static bool created = false;
	public static FBShareSender instance;
	
	public static int shareID;
	public static long shareValue;
	public static string shareStringValue;

	public static void Create() {
		if (!created) {
			GameObject fbSenderObj = new GameObject("FBShareSender");
			fbSenderObj.transform.parent = PersistentAnchor.Get();

			FBShareSender fbSender = fbSenderObj.AddComponent<FBShareSender>();
			fbSender.Init();
			
			created = true;
		}	
	}

	//used for e.g. conecutive days
	public static void Share(int id, long val = -1) {

		FBShareSender.Reset();
		
		shareID = id;
		shareValue = val;
		shareStringValue = string.Empty;

		instance.TrySending();
	}

	public static void Share(int id, string val) {

		FBShareSender.Reset();
		
		shareID = id;
		shareValue = -1;
		shareStringValue = val;

		instance.TrySending();
	}

	private void Init() {
		instance = this;
	}

	private void TrySending() {
		if (Device.IsConnected() && User.IsRegistered()) {
			this.StartCoroutine(Get);
		} else {
			this.Reinvoke(TrySending, WWWParams.timeToRetrySending);
		}
	}

	private string CreateRequest() {

		Dictionary<string, object> request = Request.CreateStandard();
		request.Add("installation_id", User.InstallID);

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("fb_share_id", shareID);

		if (shareValue != -1) {
			data.Add("value", shareValue);
		} else if (shareStringValue != string.Empty) {
			data.Add("value", shareStringValue);
		}
		
		request.Add("data", data);
		
		return Json.Serialize(request);

	}

	private IEnumerator Get() {


		
		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW(WWWParams.fbShareURL, sendForm);

		yield return www;
		
		if (www.error == null && !string.IsNullOrEmpty(www.text)) {
			
			this.ParseResponse(www.text);
			
		}
		
		else {
			#if ENABLE_DEBUG
			Debug.LogError("FB error: " + www.error + " = " + www.text);
			#endif
		}


		yield return null;
	}

	private void ParseResponse(string response) {

		//response read in message
		try {


			Message responseMessage = new Message(response);

			if (responseMessage.error == null && responseMessage.serverStatusValid) {


			} else {

			}

		} catch (System.Exception e) {
			#if ENABLE_DEBUG
			Debug.Log("Post error");
			Debug.LogError(e.ToString());
			#endif
		}

	}

	public static void Reset() {
		instance.StopAllCoroutines();
	}
}
