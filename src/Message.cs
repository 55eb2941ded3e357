/*
 * Wraps one exchange with the game server as a JSON payload paired with a hash. The dictionary
 * constructor builds an outgoing message, and GetForm serializes and hashes it into a form. The
 * string constructor unpacks a reply, checks its hash, and records the server status, error code
 * and data. A parsing failure is stored in error rather than thrown, so callers check error and
 * serverStatusValid.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Message
{
	public string userID;
	public string error;

	public bool serverStatusValid;
	public string serverErrorCode;
	public string serverMessage;
	public Dictionary<string, object> data;

	public Message(Dictionary<string, object> data)
	{
		userID = User.ID;
		this.data = data;
		
		// Adds the current user id only when the caller gave none, and this changes the caller's
		// own dictionary.
		if(!data.ContainsKey("user_id"))
			data.Add("user_id", userID);
	}

	public Message(string messageString)
	{
		try
		{
			Dictionary<string, object> packedData = MiniJSON.Json.Deserialize(ResponseParser.Cleanup(messageString)) as Dictionary<string, object>;
			if(packedData == null || !packedData.ContainsKey("json"))
				throw new Exception("Malformed message");

			if(!Hasher.IsHashOf(packedData["json"] as string, packedData["hash"] as string))
				throw new Exception("Malformed data");

			Dictionary<string, object> responseData = MiniJSON.Json.Deserialize(packedData["json"] as string) as Dictionary<string, object>;
			// Status 0 and 1 are both valid; a missing status or any other value marks the reply
			// invalid.
			serverStatusValid = responseData.ContainsKey("status") && (Convert.ToInt32(responseData["status"]) == 1 || Convert.ToInt32(responseData["status"]) == 0);
			if(!serverStatusValid || responseData.ContainsKey("error_code"))
			{
				serverErrorCode = responseData.ContainsKey("error_code") ? responseData["error_code"] as string : "No error code";
				serverMessage = responseData.ContainsKey("message") ? responseData["message"] as string : "No error message";
			}
			else
				serverErrorCode = null;

			// Data stays null when the key is absent or its value is not an object.
			if(responseData.ContainsKey("data") && responseData["data"].GetType() == typeof(Dictionary<string, object>))
				data = responseData["data"] as Dictionary<string, object>;
		}
		catch(Exception e)
		{
			error = e.Message;
		}
	}

	public string GetErrorString()
	{
		return "(" + error + ") " + serverErrorCode + " - " + serverMessage;
	}

	public WWWForm GetForm()
	{
		WWWForm wwwForm = new WWWForm();
		
		string json = MiniJSON.Json.Serialize(data);
		wwwForm.AddField("json", json);
		wwwForm.AddField("hash", Hasher.HashWWW(json));
		
		return wwwForm;
	}
}
