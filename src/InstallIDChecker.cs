using UnityEngine;
using System.Collections;
using MiniJSON;
using System.Collections.Generic;

public class InstallIDChecker : MonoBehaviour {

	public static bool created = false;
	public static InstallIDChecker instance;
	private static bool hasChecked = false;
	
	public static void Create() {
		if (!created) {
			GameObject checkerObj = new GameObject("InstallIDChecker");
			checkerObj.transform.parent = PersistentAnchor.Get();
			
			InstallIDChecker checker = checkerObj.AddComponent<InstallIDChecker>();
			checker.Init();
			
			
			created = true;
		}		
	}

	public static void Check() {

		if (!InstallIDChecker.hasChecked 
		    && User.HasFB()
		    && User.InstallID != -1) {


			InstallIDChecker.Reset();
		
			instance.TrySending();
		}
	}
	
	private void Init() {
		instance = this;
		Check();	//try checking at start; will do nothing if there's nothing to do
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
		
		string packedJSON = Json.Serialize(request);
		
		return packedJSON;
		
	}

	private IEnumerator Get() {
		
		string packedRequest = this.CreateRequest();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
		
		WWW www = new WWW(WWWParams.installCheckerURL, sendForm);
		
		yield return www;

		if (www.error == null && !string.IsNullOrEmpty(www.text)) {
			
			this.ParseResponse(www.text);
			
		}
		
		else {
			#if ENABLE_DEBUG
			Debug.LogError("checkInstaller error: " + www.error + " = " + www.text);
			#endif
		}
		
		yield return null;
	}
	
	private void ParseResponse(string response) {
		
		try {

			ResponseParser.Parse(response);

			hasChecked = true;
		}
		catch (System.Exception e) {
			#if ENABLE_DEBUG
			Debug.Log("Post error");
			Debug.LogError(e.ToString());
			#endif
		}
	}
	
	
	public static void Reset() {
		instance.StopAllCoroutines();
	}

	private void OnApplicationPause(bool paused) {
		

		if (!paused) {
			InstallIDChecker.Check();
		}

	}
}
