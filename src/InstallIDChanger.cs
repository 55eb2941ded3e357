using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class InstallIDChanger : MonoBehaviour {

	public static event EventExtensions.EventDelegate<bool> RequestCompletedEvent;

	public static bool created = false;
	public static InstallIDChanger instance;
	private static string userID;
	private static int installID;

	public static void Create() {
		if (!created) {
			GameObject changerObj = new GameObject("InstallIDChanger");
			changerObj.transform.parent = PersistentAnchor.Get();
			
			InstallIDChanger changer = changerObj.AddComponent<InstallIDChanger>();
			changer.Init();
			
			
			created = true;
		}		
	}

	public static bool Send(string uid, int id) {

		userID = uid;
		installID = id;

		return instance.TrySending();
	}

	private void Init() {
		instance = this;
	}

	private bool TrySending() {

		if (Device.IsConnected()) {
			this.StartCoroutine(Get);

			return true;
		}

		return false;
	}

	private string CreateRequest() {
		
		Dictionary<string, object> request = new Dictionary<string, object>();
		request.Add("user_id", userID);

		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("installation_id", installID);
		
		request.Add("data", data);
		
		string packedJSON = Json.Serialize(request);
		
		return packedJSON;
		
	}
	
	private IEnumerator Get() {
		
		
		
		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));

		WWW www = new WWW(WWWParams.changeInstallIDURL, sendForm);

		yield return www;
		
		if (www.error == null && !string.IsNullOrEmpty(www.text)) {
			
			this.ParseResponse(www.text);
			
		}
		
		else {
			#if ENABLE_DEBUG
			Debug.LogError("InstallationId error: " + www.error + " = " + www.text);
			#endif
			EventExtensions.EventExtensions.Fire(InstallIDChanger.RequestCompletedEvent, false);
		}
		
		
		yield return null;
	}
	
	private void ParseResponse(string response) {
		
		try {

			ResponseParser.Parse(response);

			EventExtensions.EventExtensions.Fire(InstallIDChanger.RequestCompletedEvent, true);

		}
		catch (System.Exception) {

			EventExtensions.EventExtensions.Fire(InstallIDChanger.RequestCompletedEvent, false);

		}
		
	}
	
	
	public static void Reset() {
		instance.StopAllCoroutines();
	}

}
