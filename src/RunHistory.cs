/*
 * Keeps a persistent queue of finished runs and uploads them in batches. Each run's JSON is stored
 * in SecurePrefs under "Run" plus its id, and the id list under SavedRunIDs, so Start can rebuild
 * the queue after a restart. TrySending starts SendRuns only when the user is registered, runs are
 * queued, the device is online and no send is running; otherwise it reschedules itself. A
 * successful reply names the accepted run ids, which are removed before the next batch is tried.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;
using System.Text;
using UnityEngine;

public class RunHistory : MonoBehaviour {
    /// <summary>
    /// Stays true until LateInit runs; while it is true, an install-id rejection is only recorded
    /// in errorWhileLoading.
    /// </summary>
    public static bool isLoading = true;
    public static bool created;
    public static RunHistory instance;
    private bool waitingForResponse;
    private const string savedIDsPrefsName = "SavedRunIDs";
    private Dictionary<string, string> runDatas = new Dictionary<string, string>();
    public static bool errorWhileLoading = false;

    /// <summary>
    /// Builds the single instance under the persistent anchor. AddRun and Reset use instance, so
    /// this must run before either of them.
    /// </summary>
    public static void Create() {
        if (!created) {
            GameObject obj = new GameObject("RunHistory");
            obj.transform.parent = PersistentAnchor.Get();
            instance = obj.AddComponent<RunHistory>();
            created = true;
        }
    }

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

    private void Start()
    {
        try
        {
            this.LoadSavedIds();
            this.LoadRuns();
        }
        catch (Exception)
        {
            // Any failure while loading empties the in-memory queue; entries already in prefs are
            // not deleted here.
            this.runDatas = new Dictionary<string, string>();
        }
        this.TrySending();
    }
    private void LoadSavedIds()
    {
        string savedIds = SecurePrefs.GetString("SavedRunIDs");
        if (string.IsNullOrEmpty(savedIds))
            return;
        // Ids are stored joined by '.', as Save writes them. A repeated id makes Add throw, which
        // Start catches.
        foreach (string id in savedIds.Split('.'))
            this.runDatas.Add(id, string.Empty);
    }

    private void LoadRuns()
    {
        List<string> missingIds = new List<string>();
        // The keys are copied first, because assigning to the dictionary while enumerating it
        // throws.
        foreach (string id in new List<string>(this.runDatas.Keys))
        {
            string json = SecurePrefs.GetString("Run" + id, null);
            if (!string.IsNullOrEmpty(json))
                this.runDatas[id] = json;
            else
                missingIds.Add(id);
        }
        // Ids whose stored JSON is absent or empty are dropped from the queue.
        foreach (string id in missingIds)
        {
            this.runDatas.Remove(id);
        }
    }

    public static void AddRun(RunData data) {
        instance.AddData(data);
    }
    private void AddData(RunData data)
    {
        // A run whose id is already queued replaces the stored JSON, so of two runs from the same
        // second only the later one is kept.
        if (!this.runDatas.ContainsKey(data.id))
            this.runDatas.Add(data.id, data.GetJSON());
        else
            this.runDatas[data.id] = data.GetJSON();
        // Saving before sending keeps the run on disk even if the upload never completes.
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

    private void Save()
    {
        StringBuilder sb = new StringBuilder();
        foreach (KeyValuePair<string, string> run in runDatas)
        {
            sb.Append(run.Key).Append('.');
            // Each Save rewrites every queued run's JSON, not only the newest one.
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

    private string PackRunsForSending()
    {
        Dictionary<string, object> request = Request.CreateStandard();
        request.Add("installation_id", User.InstallID);
        Dictionary<string, object> runs = new Dictionary<string, object>();
        // At most 10 runs go in each request, in enumeration order. Each stored JSON is parsed
        // back into an object so that it nests in the request rather than being sent as a string.
        // With 13 queued runs, 10 are sent now and, once their ids come back, TrySending sends the
        // other 3.
        Dictionary<string, string>.Enumerator enumerator = this.runDatas.GetEnumerator();
        for (int index = 0; enumerator.MoveNext() && index < 10; ++index)
        {
            KeyValuePair<string, string> current = enumerator.Current;
            runs.Add("run_" + current.Key, MiniJSON.Json.Deserialize(current.Value));
        }
        request.Add("data", runs);
        return MiniJSON.Json.Serialize(request);
    }

    private IEnumerator SendRuns()
    {
        // Any scheduled retry is cancelled so it cannot start a second send while this one runs.
        this.CancelInvoke(TrySending);
        this.waitingForResponse = true;
        string packedRuns = this.PackRunsForSending();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRuns);
        sendForm.AddField("hash", Hasher.HashWWW(packedRuns));
        WWW www = new WWW("https://game-api.example/api.php/sendRuns", sendForm);
        // The Timeout is cancelled only on success. A network error leaves it scheduled until it
        // fires, and it tries again later.
        this.Reinvoke(Timeout, WWWParams.timeToRespond);
        yield return www;
        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            this.CancelInvoke(Timeout);
            this.ParseResponse(www.text);
        }
        this.waitingForResponse = false;
        yield return null;
    }

    private void ParseResponse(string response) {
        try
        {
            Dictionary<string, object> data = ResponseParser.Parse(response);
            // Only the ids the server returns are deleted. If run_ids is absent or is not a list,
            // this throws and takes the catch path; otherwise TrySending goes on with any runs
            // still left.
            this.RemoveRuns((data["run_ids"] as List<object>).Cast<string>().ToList());
            this.TrySending();
            if (data.ContainsKey("diamonds_actual"))
                PlayerInfo.SetDiamonds(Convert.ToInt32(data["diamonds_actual"]));
        }
        catch (Exception)
        {
            // This path handles a reply that failed normal parsing, usually a status 0 error. A
            // reply that explicitly says the install id is incorrect forces a logout and restart.
            // Anything else leaves the runs queued for the next try.
            this.Reinvoke(TrySending, WWWParams.timeToRetrySending);
            try
            {
                Dictionary<string, object> body = MiniJSON.Json.Deserialize(response) as Dictionary<string, object>;
                if (body == null)
                    throw new Exception("Malformed body");
                if (!Hasher.IsHashOf(body["json"] as string, body["hash"] as string))
                    throw new Exception("Malformed data");
                Dictionary<string, object> json = MiniJSON.Json.Deserialize(body["json"] as string) as Dictionary<string, object>;
                Dictionary<string, object> data = json["data"] as Dictionary<string, object>;
                if (data == null)
                    throw new Exception("Malformed body: data is null");
                bool installIdCorrect = false;
                try
                {
                    // install_id_correct may arrive as a number or as a boolean. Convert.ToInt32
                    // throws FormatException on "true" or "false", so the value is then read again
                    // as a boolean.
                    installIdCorrect = Convert.ToInt32(data["install_id_correct"]) != 0;
                }
                catch (FormatException)
                {
                    installIdCorrect = Convert.ToBoolean(data["install_id_correct"]);
                }
                // Only a present, false value goes further; in any other case the runs simply stay
                // queued.
                if (!data.ContainsKey("install_id_correct") || installIdCorrect)
                    return;
                // If this happens during loading, the logout and restart are left for LateInit to
                // perform.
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

    /// <summary>
    /// The send is stopped and a retry is scheduled; the runs stay queued.
    /// </summary>
    private void Timeout()
    {
        this.waitingForResponse = false;
        this.StopCoroutine(SendRuns);
        this.Reinvoke(TrySending, WWWParams.timeToRetrySending);
    }

    private void TrySending() {
        // An unregistered user or an empty queue leads to no send and no retry.
        if (User.IsRegistered()) {
            if (this.HasAnythingToSend()) {
                if (Device.IsConnected() && !this.waitingForResponse) {
                    this.StartCoroutine(SendRuns);
                    this.CancelInvoke(TrySending);
                }
                else
                    this.Reinvoke(TrySending, WWWParams.timeToRetrySending);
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
      // The keys are copied because RemoveRun changes the dictionary; each run's prefs entry is
      // deleted and the id list is saved.
      instance.RemoveRuns(new List<string>(instance.runDatas.Keys));
    }
}
