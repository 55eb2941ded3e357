/*
 * Tracks whether the survey link was opened and whether its reward was granted, in static flags
 * saved as two characters under SurveyStatus. Create spawns one instance with a
 * SurveyRewardReporter child and loads the flags. While the survey is done but unrewarded, Start
 * and each resume from pause fetch the user data. ParseResponse overwrites the flags from that
 * data, and CheckForAction grants the reward, first reporting it when the server has not yet
 * marked it awarded.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SurveyManager : MonoBehaviour
{
	private static SurveyManager instance;

	private static bool hasCompletedSurvey;

	private static bool hasReceivedRewardForSurvey;

	private static bool created;

	private bool waitingForResponse;

	private static Action<bool> completionAction;

	private SurveyRewardReporter rewardReporter;

	public static event EventExtensions.EventDelegate RewardReceivedEvent;

	public static void Create()
	{
		if (SurveyManager.created)
		{
			return;
		}
		SurveyManager.instance = CreationHelper.SpawnScriptInstance<SurveyManager>(null);
		SurveyManager.instance.CreateRewardReporter();
		SurveyManager.instance.Load();
		SurveyManager.created = true;
	}

	private void Start()
	{
		if (!SurveyManager.hasReceivedRewardForSurvey && SurveyManager.hasCompletedSurvey)
		{
			SurveyManager.CheckForRewards();
		}
	}

	public static void OpenSurveyURL()
	{
		Application.OpenURL("https://survey.game.example/index/recform?user_id=" + User.ID);
		// The survey counts as completed as soon as the link opens, before anything is submitted.
		// Saving at once means a restart still runs the reward check.
		SurveyManager.hasCompletedSurvey = true;
		SurveyManager.instance.Save();
	}

	public static void CheckForRewards()
	{
		SurveyManager.instance.TrySending();
	}

	public static bool ShouldShowButton()
	{
		return !SurveyManager.hasReceivedRewardForSurvey;
	}

	private void CreateRewardReporter()
	{
		this.rewardReporter = CreationHelper.SpawnScriptInstance<SurveyRewardReporter>(base.transform);
	}

	private IEnumerator Get()
	{
		string packedRequest = this.CreateRequest();
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
        WWW www = new WWW("https://api.game.example/api.php/getUserData", sendForm);
		this.Reinvoke(this.Timeout, WWWParams.timeToRespond);
		this.waitingForResponse = true;
		yield return www;
		if (www.error == null && !string.IsNullOrEmpty(www.text))
		{
			this.ParseResponse(www.text);
			this.CancelInvoke(this.Timeout);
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
	}

	private void TrySending()
	{
		if (Device.IsConnected() && !this.waitingForResponse)
		{
			this.StartCoroutine(this.Get);
			this.CancelInvoke(this.TrySending);
		}
	}

	private void ParseResponse(string response)
	{
		try
		{
			Dictionary<string, object> envelope = Json.Deserialize(response) as Dictionary<string, object>;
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
			if (data.ContainsKey("recform_sent"))
			{
				// If the value is not a string, the cast gives null and int.Parse throws. The
				// empty catch swallows this, and CheckForAction does not run.
				SurveyManager.hasCompletedSurvey = int.Parse(data["recform_sent"] as string) > 0;
			}
			if (data.ContainsKey("recform_awarded"))
			{
				SurveyManager.hasReceivedRewardForSurvey = int.Parse(data["recform_awarded"] as string) > 0;
			}
			this.CheckForAction();
		}
		catch (Exception)
		{
		}
	}

	private void CheckForAction()
	{
		// The survey is completed but not yet awarded, so the reward is reported first, and
		// RewardReported grants it only on success.
		if (SurveyManager.hasCompletedSurvey && !SurveyManager.hasReceivedRewardForSurvey)
		{
			this.rewardReporter.ReportReward(this.RewardReported);
			return;
		}
		// The server already reports the reward as awarded, so the coins are granted without
		// another report.
		if (SurveyManager.hasCompletedSurvey && SurveyManager.hasReceivedRewardForSurvey)
		{
			this.GiveReward();
		}
	}

	private void RewardReported(bool reportedSuccessfully)
	{
		if (reportedSuccessfully)
		{
			this.GiveReward();
		}
	}

	public void Save()
	{
		SecurePrefs.SetString("SurveyStatus", SurveyManager.hasCompletedSurvey.ToBitString() + SurveyManager.hasReceivedRewardForSurvey.ToBitString());
		PlayerPrefs.Save();
	}

	public void Load()
	{
		// The character order matches Save: the first character is the completed flag and the
		// second is the rewarded flag. The default of "00" means neither.
		string savedStatus = SecurePrefs.GetString("SurveyStatus", "00");
		try
		{
			if (savedStatus.Length == 2)
			{
				SurveyManager.hasCompletedSurvey = (savedStatus[0] == '1');
				SurveyManager.hasReceivedRewardForSurvey = (savedStatus[1] == '1');
			}
			else
			{
				// Any stored value that is not exactly two characters sets both flags true. This
				// hides the survey button and stops the checks made in Start and
				// OnApplicationPause.
				SurveyManager.hasReceivedRewardForSurvey = true;
				SurveyManager.hasCompletedSurvey = true;
			}
		}
		catch (Exception)
		{
		}
	}

	private void GiveReward()
	{
		// The flag is set before Save, so a restored true stops Start and OnApplicationPause from
		// requesting the reward again.
		SurveyManager.hasReceivedRewardForSurvey = true;
		PlayerInfo.AddCoins(1000);
		EventExtensions.EventExtensions.Fire(SurveyManager.RewardReceivedEvent);
		this.CreateRewardPopup();
		this.Save();
	}

	private void CreateRewardPopup()
	{
		Popup.Create(new PopupData(-1, PopupData.Type.Small, PopupManager.MenuLocation.Main, "Dziękujemy za twoją opinię!", "\n\nDostajesz 1000 gwiazdek!", string.Empty, 0));
		Vector3 localPosition = Popup.instance.transform.localPosition;
		localPosition.z = 3f;
		Popup.instance.transform.localPosition = localPosition;
	}

	private void OnApplicationPause(bool pauseStatus)
	{
		if (!pauseStatus && !SurveyManager.hasReceivedRewardForSurvey && SurveyManager.hasCompletedSurvey)
		{
			SurveyManager.CheckForRewards();
		}
	}
}
