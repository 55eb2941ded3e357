using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Fetches one leaderboard (selected by rankNum) and reports the outcome through the callbacks set
/// in SetActions. SetActions must be called before GetRanking, because both callbacks are invoked
/// without a null check.
/// </summary>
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

    /// <summary>
    /// If a request is already in flight, it is cancelled first so that only one Get runs at a
    /// time.
    /// </summary>
    public void GetRanking()
    {
        if (this.waitingForResponse)
            this.Cancel();
        MonoBehExtensions.StartCoroutine(this, new MonoBehExtensions.CoroutineTask(this.Get));
    }

    /// <summary>
    /// This drops every pending Invoke on this component, including the Timeout scheduled by Get.
    /// </summary>
    public void Cancel()
    {
        this.CancelInvoke();
        MonoBehExtensions.StopCoroutine(this, new MonoBehExtensions.CoroutineTask(this.Get));
    }

    /// <summary>
    /// The Timeout is scheduled before the request starts. If it fires, it stops this coroutine and
    /// reports failure.
    /// </summary>
    private IEnumerator Get()
    {
        this.Reinvoke(new MonoBehExtensions.Task(this.Timeout), 10f);
        this.waitingForResponse = true;
        string packedRequest = this.CreateRequest();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRequest);
        sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
        WWW www = new WWW("https://game-api.example/api.php/getUserRank", sendForm);
        yield return (object)www;
        // A network error and an empty body both count as failure. A body that parses badly fails
        // later, inside ParseResponse.
        if (www.error == null && !string.IsNullOrEmpty(www.text))
            this.ParseResponse(www.text);
        else
            this.failAction();
        this.waitingForResponse = false;
        yield return (object)null;
    }

    private string CreateRequest()
    {
        Dictionary<string, object> dictionary1 = Request.CreateStandard();
        dictionary1.Add("installation_id", (object)User.InstallID);
        Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
        dictionary2.Add("rank_type", (object)this.rankNum);
        dictionary1.Add("data", (object)dictionary2);
        return MiniJSON.Json.Serialize((object)dictionary1);
    }

    /// <summary>
    /// Any missing key or bad conversion anywhere in the response lands in the catch and reports
    /// failure. No partial success is reported.
    /// </summary>
    private void ParseResponse(string response)
    {
        try
        {
            // The list is replaced up front, so a failed parse leaves the items from the previous
            // call cleared.
            this.items = new List<RankingItem>(20);
            Dictionary<string, object> dictionary1 = ResponseParser.Parse(response);
            this.rankTitle = dictionary1["rank_title"] as string;
            this.rankMessage = dictionary1["rank_message"] as string;
            this.url = dictionary1["rank_url"] as string;
            // Only the exact value 1 marks the contest as active.
            this.contestActive = Convert.ToInt32(dictionary1["rank_competition"]) == 1;
            // -1 stands for no contest id in the response.
            if (dictionary1.ContainsKey("competition_id"))
                this.contestId = Convert.ToInt32(dictionary1["competition_id"]);
            else
                this.contestId = -1;
            // "rank" may arrive as a JSON object (keyed entries) or as a JSON array. Both shapes
            // are accepted, and if it is neither, the item list stays empty.
            Dictionary<string, object> rankDict = dictionary1["rank"] as Dictionary<string, object>;
            if (rankDict != null)
            {
                foreach (KeyValuePair<string, object> entry in rankDict)
                    this.items.Add(this.ParseItem(entry.Value as Dictionary<string, object>));
            }
            else
            {
                List<object> objectList = dictionary1["rank"] as List<object>;
                if (objectList != null)
                {
                    foreach (object entry in objectList)
                    {
                        Dictionary<string, object> dictionary2 = entry as Dictionary<string, object>;
                        this.items.Add(this.ParseItem(dictionary2));
                    }
                }
            }
            // This is reached only when every entry parsed, so the success callback always sees a
            // complete list.
            this.successAction();
        }
        catch (Exception)
        {
            this.failAction();
        }
    }

    /// <summary>
    /// Every field must be present. Flags are true only when the value converts to exactly 1.
    /// </summary>
    private RankingItem ParseItem(Dictionary<string, object> itemDict)
    {
        return new RankingItem(itemDict["user_id"] as string, itemDict["user_name"] as string, itemDict["points"] as string, Convert.ToInt32(itemDict["position"]), Convert.ToInt32(itemDict["empty_line_after"]) == 1, Convert.ToInt32(itemDict["is_special_color"]) == 1, Convert.ToInt32(itemDict["is_fb"]) == 1);
    }

    private void Timeout()
    {
        this.waitingForResponse = false;
        MonoBehExtensions.StopCoroutine(this, new MonoBehExtensions.CoroutineTask(this.Get));
        this.failAction();
    }
}
