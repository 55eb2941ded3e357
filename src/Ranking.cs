/*
 * Fetches one ranking from the server and fills the item list plus the title, message, link and
 * contest fields. GetRanking starts the Get coroutine, which posts a hashed JSON request. Either
 * ParseResponse or Timeout ends the exchange by calling one of the two callbacks stored by
 * SetActions. SetActions must therefore run before any result arrives. waitingForResponse marks a
 * request in flight, so a new GetRanking can cancel it first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Ranking : MonoBehaviour {
    public int rankNum;
    public List<RankingItem> items;
    public string rankTitle;
    public string rankMessage;
    public string url;
    public bool isContest;
    public int contestId;
    public bool contestActive = true;
    private bool waitingForResponse;
    private Action successAction;
    private Action failAction;

    public void SetActions(Action successAction, Action failAction) {
        this.successAction = successAction;
        this.failAction = failAction;
    }

    public void GetRanking()
    {
        // A request still in flight is stopped first, so only one Get runs for this component.
        if (this.waitingForResponse)
            this.Cancel();
        this.StartCoroutine(Get);
    }

    public void Cancel()
    {
        // Cancels every pending Invoke on this component, which includes the scheduled Timeout.
        this.CancelInvoke();
        this.StopCoroutine(Get);
    }

    /// <summary>
    /// The Timeout is scheduled before the request starts. If it fires, it stops this coroutine and
    /// reports failure.
    /// </summary>
    private IEnumerator Get()
    {
        this.Reinvoke(Timeout, WWWParams.timeToRespond);
        this.waitingForResponse = true;
        string packedRequest = this.CreateRequest();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRequest);
        // The hash is computed over exactly the string sent in the json field.
        sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
        WWW www = new WWW("https://game-api.example/api.php/getUserRank", sendForm);
        yield return www;
        // A transport error or an empty body goes straight to failAction; only a non-empty reply
        // reaches ParseResponse, which decides success itself.
        if (www.error == null && !string.IsNullOrEmpty(www.text))
            this.ParseResponse(www.text);
        else
            this.failAction();
        this.waitingForResponse = false;
        yield return null;
    }

    private string CreateRequest()
    {
        Dictionary<string, object> request = Request.CreateStandard();
        request.Add("installation_id", User.InstallID);
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("rank_type", this.rankNum);
        request.Add("data", data);
        return MiniJSON.Json.Serialize(request);
    }

    private void ParseResponse(string response)
    {
        try
        {
            // The list is replaced before parsing, so a failed parse leaves it empty or partly
            // filled.
            this.items = new List<RankingItem>(20);
            Dictionary<string, object> data = ResponseParser.Parse(response);
            this.rankTitle = data["rank_title"] as string;
            this.rankMessage = data["rank_message"] as string;
            this.url = data["rank_url"] as string;
            // Only a value that converts to exactly 1 makes the contest active; a missing key
            // throws into the catch below.
            this.contestActive = Convert.ToInt32(data["rank_competition"]) == 1;
            if (data.ContainsKey("competition_id"))
                this.contestId = Convert.ToInt32(data["competition_id"]);
            else
                this.contestId = -1;
            // The rank field may arrive as a JSON object or as a JSON array, read in enumeration
            // order; if it is neither, items stays empty and success is still reported.
            Dictionary<string, object> rankDict = data["rank"] as Dictionary<string, object>;
            if (rankDict != null)
            {
                foreach (KeyValuePair<string, object> entry in rankDict)
                    this.items.Add(this.ParseItem(entry.Value as Dictionary<string, object>));
            }
            else
            {
                List<object> rankList = data["rank"] as List<object>;
                if (rankList != null)
                {
                    foreach (object entry in rankList)
                    {
                        this.items.Add(this.ParseItem(entry as Dictionary<string, object>));
                    }
                }
            }
            this.successAction();
        }
        catch (Exception)
        {
            this.failAction();
        }
    }

    /// <summary>
    /// Every key must be present or the indexer throws, which ParseResponse turns into failAction;
    /// the three flags are true only for the value 1.
    /// </summary>
    private RankingItem ParseItem(Dictionary<string, object> itemDict)
    {
        return new RankingItem(itemDict["user_id"] as string, itemDict["user_name"] as string, itemDict["points"] as string, Convert.ToInt32(itemDict["position"]), Convert.ToInt32(itemDict["empty_line_after"]) == 1, Convert.ToInt32(itemDict["is_special_color"]) == 1, Convert.ToInt32(itemDict["is_fb"]) == 1);
    }

    /// <summary>
    /// Runs when no reply arrived within WWWParams.timeToRespond: clears the flag, stops Get and
    /// reports failure.
    /// </summary>
    private void Timeout()
    {
        this.waitingForResponse = false;
        this.StopCoroutine(Get);
        this.failAction();
    }
}
