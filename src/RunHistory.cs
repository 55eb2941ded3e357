using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// A persistent queue of unsent runs. Runs are kept in SecurePrefs until the server acknowledges
/// their ids, then deleted.
/// </summary>
public class RunHistory : MonoBehaviour {
    /// <summary>
    /// This stays true until LateInit runs. While it is true, an install-id rejection only sets
    /// errorWhileLoading, and the restart is deferred to LateInit.
    /// </summary>
    public static bool isLoading = true;
    public static bool created;
    public static RunHistory instance;
    private bool waitingForResponse;
    private const string savedIDsPrefsName = "SavedRunIDs";
    private Dictionary<string, string> runDatas = new Dictionary<string, string>();
    public static bool errorWhileLoading = false;

    public static void Create() {
        if (!created) {
            GameObject obj = new GameObject("RunHistory");
            obj.transform.parent = PersistentAnchor.Get();
            instance = obj.AddComponent<RunHistory>();
            created = true;
        }
    }

    /// <summary>
    /// Performs any logout and restart that was deferred because it was detected during loading.
    /// </summary>
    public static void LateInit()
    {
        isLoading = false;
        if (errorWhileLoading)
        {
            LogoutRequestor.LogoutSucceeded();
            GameController.instance.RestartGame(false);
            errorWhileLoading = false;
        }
    }

    /// <summary>
    /// If stored state fails to load, the queue starts empty rather than blocking sending.
    /// </summary>
    private void Start()
    {
        try
        {
            this.LoadSavedIds();
            this.LoadRuns();
        }
        catch (Exception)
        {
            this.runDatas = new Dictionary<string, string>();
        }
        this.TrySending();
    }
    /// <summary>
    /// The index of stored runs is the ids joined with '.'. Each id starts with an empty payload
    /// until LoadRuns fills it in.
    /// </summary>
    private void LoadSavedIds()
    {
        string str = SecurePrefs.GetString("SavedRunIDs");
        if (string.IsNullOrEmpty(str))
            return;
        string[] strArray = str.Split('.');
        foreach (string key in strArray)
            this.runDatas.Add(key, string.Empty);
    }

    /// <summary>
    /// Ids whose payload is missing or empty are dropped from the queue. The key list is copied
    /// first because runDatas changes inside the loop.
    /// </summary>
    private void LoadRuns()
    {
        List<string> stringList = new List<string>();
        List<string> list = new List<string>((IEnumerable<string>)this.runDatas.Keys);
        foreach (string id in list)
        {
            string str = SecurePrefs.GetString("Run" + id, (string)null);
            if (!string.IsNullOrEmpty(str))
                this.runDatas[id] = str;
            else
                stringList.Add(id);
        }
        foreach (string key in stringList)
        {
            this.runDatas.Remove(key);
        }
    }

    public static void AddRun(RunData data) {
        instance.AddData(data);
    }
    /// <summary>
    /// Re-adding an existing id overwrites its payload. GetJSON is called here, so any mismatch
    /// zeroing is applied before the run is stored.
    /// </summary>
    private void AddData(RunData data)
    {
        if (!this.runDatas.ContainsKey(data.id))
            this.runDatas.Add(data.id, data.GetJSON());
        else
            this.runDatas[data.id] = data.GetJSON();
        this.Save();
        this.TrySending();
    }

    private void RemoveRuns(List<string> ids)
    {
        foreach (string id in ids)
        {
            this.RemoveRun(id);
        }
        this.Save();
    }

    private void RemoveRun(string id)
    {
        this.runDatas.Remove(id);
        SecurePrefs.DeleteKey("Run" + id);
    }

    /// <summary>
    /// Every payload is rewritten, then the index. An empty queue yields an empty index, which
    /// LoadSavedIds treats as no runs.
    /// </summary>
    private void Save()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> run in runDatas)
        {
            sb.Append(run.Key).Append('.');
            SecurePrefs.SetString("Run" + run.Key, run.Value);
        }
        sb.RemoveLast();
        SecurePrefs.SetString("SavedRunIDs", sb.ToString());
        PlayerPrefs.Save();
    }

    private bool HasAnythingToSend()
    {
        if (this.runDatas != null)
            return this.runDatas.Count > 0;
        return false;
    }

    /// <summary>
    /// At most 10 runs go into each request. The rest wait for the TrySending call that follows a
    /// successful response.
    /// </summary>
    private string PackRunsForSending()
    {
        Dictionary<string, object> dictionary = Request.CreateStandard();
        dictionary.Add("installation_id", (object)User.InstallID);
        Dictionary<string, object> dict = new Dictionary<string, object>();
        Dictionary<string, string>.Enumerator enumerator = this.runDatas.GetEnumerator();
        for (int index = 0; enumerator.MoveNext() && index < 10; ++index)
        {
            KeyValuePair<string, string> current = enumerator.Current;
            // The stored JSON is parsed back into an object so it nests inside the request instead
            // of being sent as a string.
            dict.Add("run_" + current.Key, MiniJSON.Json.Deserialize(current.Value));
        }
        dictionary.Add("data", (object)dict);
        return MiniJSON.Json.Serialize((object)dictionary);
    }

    /// <summary>
    /// Any pending retry is cancelled first, so that a retry cannot start a second upload while
    /// this one is in flight.
    /// </summary>
    private IEnumerator SendRuns()
    {
        MonoBehExtensions.CancelInvoke(this, new MonoBehExtensions.Task(this.TrySending));
        this.waitingForResponse = true;
        string packedRuns = this.PackRunsForSending();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRuns);
        sendForm.AddField("hash", Hasher.HashWWW(packedRuns));
        WWW www = new WWW("https://game-api.example/api.php/sendRuns", sendForm);
        // The Timeout is cancelled only on success. A network error leaves it scheduled until it
        // fires, and it tries again later.
        this.Reinvoke(new MonoBehExtensions.Task(this.Timeout), 10f);
        yield return (object)www;
        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            MonoBehExtensions.CancelInvoke(this, new MonoBehExtensions.Task(this.Timeout));
            this.ParseResponse(www.text);
        }
        this.waitingForResponse = false;
        yield return (object)null;
    }

    /// <summary>
    /// Only the ids the server returns are removed, and any runs it does not list stay queued. The
    /// next batch is then attempted straight away.
    /// </summary>
    private void ParseResponse(string response) {
        try
        {
            Dictionary<string, object> dictionary1 = ResponseParser.Parse(response);
            List<string> list = Enumerable.ToList<string>(Enumerable.Cast<string>((IEnumerable)(dictionary1["run_ids"] as List<object>)));
            this.RemoveRuns(list);
            this.TrySending();
            if (dictionary1.ContainsKey("diamonds_actual"))
                PlayerInfo.SetDiamonds(Convert.ToInt32(dictionary1["diamonds_actual"]));
        }
        catch (Exception)
        {
            // This path handles a reply that failed normal parsing, usually a status 0 error. A
            // reply that explicitly says the install id is incorrect forces a logout and restart.
            // Anything else leaves the runs queued for the next try.
            this.Reinvoke(new MonoBehExtensions.Task(this.TrySending), 30f);
            try
            {
                Dictionary<string, object> dictionary1 = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
                if (dictionary1 == null)
                    throw new Exception("Malformed body");
                if (!Hasher.IsHashOf(dictionary1["json"] as string, dictionary1["hash"] as string))
                    throw new Exception("Malformed data");
                Dictionary<string, object> dictionary2 = MiniJSON.Json.Deserialize(dictionary1["json"] as string) as Dictionary<string, object>;
                Dictionary<string, object> dictionary3 = dictionary2["data"] as Dictionary<string, object>;
                if (dictionary3 == null)
                    throw new Exception("Malformed body: data is null");
                bool flag = false;
                // "install_id_correct" may come as a number or as a boolean.
                try
                {
                    int num = Convert.ToInt32(dictionary3["install_id_correct"]);
                    flag = num != 0;
                }
                catch (FormatException)
                {
                    flag = Convert.ToBoolean(dictionary3["install_id_correct"]);
                }
                if (!dictionary3.ContainsKey("install_id_correct") || flag)
                    return;
                if (!RunHistory.isLoading)
                {
                    GameController.instance.RestartGame(false);
                    LogoutRequestor.LogoutSucceeded();
                }
                else
                    RunHistory.errorWhileLoading = true;
            }
            catch (Exception)
            {
            }
        }
    }

    private void Timeout()
    {
        this.waitingForResponse = false;
        MonoBehExtensions.StopCoroutine(this, new MonoBehExtensions.CoroutineTask(this.SendRuns));
        this.Reinvoke(new MonoBehExtensions.Task(this.TrySending), 30f);
    }

    /// <summary>
    /// This does nothing for unregistered users or an empty queue. While offline, or while a send
    /// is in progress, it retries every 30 seconds.
    /// </summary>
    private void TrySending() {
        if (User.IsRegistered()) {
            if (this.HasAnythingToSend()) {
                if (Device.IsConnected() && !this.waitingForResponse) {
                    MonoBehExtensions.StartCoroutine(this, new MonoBehExtensions.CoroutineTask(this.SendRuns));
                    MonoBehExtensions.CancelInvoke(this, new MonoBehExtensions.Task(this.TrySending));
                }
                else
                    this.Reinvoke(new MonoBehExtensions.Task(this.TrySending), 30f);
            }
        }
    }

    /// <summary>
    /// Clears the queue, in memory and as saved in prefs.
    /// </summary>
    public static void Reset()
    {
      instance.StopAllCoroutines();
      instance.CancelInvoke();
      instance.RemoveRuns(new List<string>(instance.runDatas.Keys));
    }
}
