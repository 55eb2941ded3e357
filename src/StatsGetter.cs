/*
 * Fetches the all-players total distance, and a contests-won count when one is present, from the
 * game API, then reports success or failure to one callback. GetStats stores the callback and
 * calls TrySending, which starts Get. Get posts a signed request, arms a timeout and passes the
 * reply to ParseResponse. NotifyListener fires the callback at most once, then clears it.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class StatsGetter : MonoBehaviour
{
	private static StatsGetter instance;

	private static bool created;

	private bool waitingForResponse;

	private static Action<bool> completionAction;

	public static void Create()
	{
		if (StatsGetter.created)
		{
			return;
		}
		StatsGetter.instance = CreationHelper.SpawnScriptInstance<StatsGetter>(null);
		StatsGetter.created = true;
	}

	/// <summary>
	/// Create must run first. Otherwise instance is null and this call throws
	/// NullReferenceException.
	/// </summary>
	public static void GetStats(Action<bool> completionAction)
	{
		StatsGetter.completionAction = completionAction;
		StatsGetter.instance.TrySending();
	}

	private IEnumerator Get()
	{
		string packedRequest = this.CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		// The hash is computed over the exact JSON string being sent, so both fields must come
		// from the same packedRequest.
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
        WWW www = new WWW("https://api.game.example/api.php/getTotalDistance", sendForm);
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
		return Json.Serialize(Request.CreateStandard());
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
			this.NotifyListener(false);
		}
	}

	private void ParseResponse(string response)
	{
		try
		{
			Dictionary<string, object> envelope = Json.Deserialize(response) as Dictionary<string, object>;
			// The reply is an envelope whose json string is checked against its hash before it is
			// parsed a second time. A mismatch, a missing key or a reply that is not a dictionary
			// all throw, and each ends in the catch below.
			if (!Hasher.IsHashOf(envelope["json"] as string, envelope["hash"] as string))
			{
				throw new Exception("Malformed data");
			}
			Dictionary<string, object> payload = Json.Deserialize(envelope["json"] as string) as Dictionary<string, object>;
			if (Convert.ToInt32(payload["status"]) != 1)
			{
				throw new Exception(payload["message"] as string);
			}
			Dictionary<string, object> data = payload["data"] as Dictionary<string, object>;
			// A numeric JSON value fails the string cast and stores null here; it does not throw.
			Stats.TotalDistanceByAllPlayers = data["totalDistance"] as string;
			if (data.ContainsKey("contestsWon"))
			{
				Stats.SetStatValue(Stats.Stat.ContestsWon, Convert.ToInt32(data["contestsWon"]));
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
		if (StatsGetter.completionAction != null)
		{
			StatsGetter.completionAction(completedSuccessfully);
			StatsGetter.completionAction = null;
		}
	}
}
