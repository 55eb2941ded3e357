/*
 * Sends a signed request to the server and reports its outcome once, through a callback held by
 * this instance. ReportReward stores the callback, then TrySending starts the Get coroutine when
 * the device is online and no request is pending. Get signs the JSON with Hasher, arms a timeout
 * and waits for the reply, which ParseResponse checks by hash and status. The first of parse,
 * transport failure or Timeout to call NotifyListener delivers the result.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tells the server the survey reward was granted by sending recform_awarded = 1. It reports true
/// only on a verified status of 1.
/// </summary>
public class SurveyRewardReporter : MonoBehaviour
{
	private bool waitingForResponse;

	/// <summary>
	/// Held per instance, unlike the static callbacks in the other getters, so a second
	/// ReportReward call before the first finishes replaces it.
	/// </summary>
	private Action<bool> completionAction;

	public void ReportReward(Action<bool> completionAction)
	{
		this.completionAction = completionAction;
		this.TrySending();
	}

	private IEnumerator Get()
	{
		string packedRequest = this.CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
        WWW www = new WWW("https://api.game.example/api.php/recFormAward", sendForm);
		// On a transport error the timer stays armed, but NotifyListener has already cleared the
		// callback, so the later Timeout reports nothing.
		this.Reinvoke(this.Timeout, WWWParams.timeToRespond);
		this.waitingForResponse = true;
		yield return www;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			this.ParseResponse(www.text);
			this.CancelInvoke(this.Timeout);
		}
		else
		{
			this.NotifyListener(false);
		}
		this.waitingForResponse = false;
		yield return null;
	}

	private string CreateRequest()
	{
		Dictionary<string, object> request = Request.CreateStandard();
		// The hash added in Get is computed over this whole JSON string, the extra field included.
		request.Add("recform_awarded", 1);
		return Json.Serialize(request);
	}

	private void Timeout()
	{
		this.StopCoroutine(this.Get);
		this.waitingForResponse = false;
		this.NotifyListener(false);
	}

	private void TrySending()
	{
		if (Device.IsConnected() && !this.waitingForResponse)
		{
			this.StartCoroutine(this.Get);
			this.CancelInvoke(this.TrySending);
		}
		else
		{
			// A busy or offline state fails right away, so SurveyManager gives no coins this
			// round.
			this.NotifyListener(false);
		}
	}

	private void ParseResponse(string response)
	{
		try
		{
			Dictionary<string, object> envelope = Json.Deserialize(response) as Dictionary<string, object>;
			// A mismatched hash, a missing key or a null envelope all throw, and the catch reports
			// false.
			if (!Hasher.IsHashOf(envelope["json"] as string, envelope["hash"] as string))
			{
				throw new Exception("Malformed data");
			}
			Dictionary<string, object> payload = Json.Deserialize(envelope["json"] as string) as Dictionary<string, object>;
			if (Convert.ToInt32(payload["status"]) != 1)
			{
				throw new Exception(payload["message"] as string);
			}
			this.NotifyListener(true);
		}
		catch (Exception)
		{
			this.NotifyListener(false);
		}
	}

	private void NotifyListener(bool completedSuccessfully)
	{
		if (this.completionAction != null)
		{
			this.completionAction(completedSuccessfully);
			this.completionAction = null;
		}
	}
}
