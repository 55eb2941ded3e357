using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Reports the current shop state and the total spent since the last acknowledged upload.
/// </summary>
public class ShopHistory : MonoBehaviour {
    public static bool hasBoughtAnything;
    private static bool created = false;
    private static ShopHistory instance;
    private bool waitingForResponse;
    private const string savedShopStatusPrefsName = "SavedShopItems";
    private static int starsSpent;

    /// <summary>
    /// Every change is written straight to PlayerPrefs, so the spent total survives a restart until
    /// the server acknowledges it.
    /// </summary>
    public static int CoinsSpent {
        get
        {
          return ShopHistory.starsSpent;
        }
        set
        {
          ShopHistory.starsSpent = value;
          ShopHistory.Save();
        }
    }

    public static void Create()
    {
        if (ShopHistory.created)
            return;
        GameObject gameObject = new GameObject("ShopHistory");
        gameObject.transform.parent = PersistentAnchor.Get();
        gameObject.AddComponent<ShopHistory>().Init();
        ShopHistory.created = true;
    }

    private void Init()
    {
        ShopHistory.instance = this;
    }

    private void Start()
    {
    }

    /// <summary>
    /// This only marks that there is something to send. The upload happens when PurchasingFinished
    /// calls TrySending.
    /// </summary>
    public static void ItemPurchased(ShopItemID id, int num)
    {
        ShopHistory.hasBoughtAnything = true;
    }

    public static void PurchasingFinished()
    {
        ShopHistory.instance.FinalizePurchases();
    }

    private void FinalizePurchases()
    {
        this.TrySending();
    }

    /// <summary>
    /// The whole current state is sent, not a list of changes. Keys 1, 2 and 11-14 are fixed slots,
    /// and outfits use keys from 101 upward, one per entry in unlockedOutfits.
    /// </summary>
    private string PackBuysForSending()
    {
        Dictionary<string, object> dictionary = Request.CreateStandard();
        dictionary.Add("installation_id", (object)User.InstallID);
        Dictionary<string, object> dictionary1 = new Dictionary<string, object>();
        dictionary1.Add(1.ToString(), (object)PowerupManager.ExtraLives);
        dictionary1.Add(2.ToString(), (object)PlayerInfo.Level);
        dictionary1.Add(11.ToString(), (object)PowerupManager.MagnetLevel);
        dictionary1.Add(12.ToString(), (object)PowerupManager.TurboLevel);
        dictionary1.Add(13.ToString(), (object)PowerupManager.ExtraTimeLevel);
        dictionary1.Add(14.ToString(), (object)PowerupManager.DoubleCoinsLevel);
        for (int index = 0; index < PlayerInfo.unlockedOutfits.Length; ++index)
            dictionary1.Add((100 + index + 1).ToString(), (object)PlayerInfo.unlockedOutfits[index].ToBit());
        Dictionary<string, object> dictionary2 = new Dictionary<string, object>();
        dictionary2.Add("shop_items", (object)dictionary1);
        dictionary2.Add("stars_spent", (object)ShopHistory.CoinsSpent);
        dictionary.Add("data", (object)dictionary2);
        return MiniJSON.Json.Serialize((object)dictionary);
    }

    private IEnumerator SendBuys()
    {
        this.waitingForResponse = true;
        string packedBuys = this.PackBuysForSending();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedBuys);
        sendForm.AddField("hash", Hasher.HashWWW(packedBuys));
        WWW www = new WWW("https://game-api.example/api.php/shop", sendForm);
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
    /// The counters reset only after a verified success reply. On any failure they are kept for the
    /// next attempt.
    /// </summary>
    private void ParseResponse(string response)
    {
        try
        {
            ResponseParser.Parse(response);
            ShopHistory.CoinsSpent = 0;
            ShopHistory.hasBoughtAnything = false;
        }
        catch (Exception)
        {
        }
    }

    private void Timeout()
    {
        MonoBehExtensions.StopCoroutine(this, new MonoBehExtensions.CoroutineTask(this.SendBuys));
        this.waitingForResponse = false;
    }

    /// <summary>
    /// This does nothing unless the user is registered and has bought something. It retries every
    /// 30 seconds while offline or while a send is in progress.
    /// </summary>
    private void TrySending()
    {
        if (User.IsRegistered() && ShopHistory.hasBoughtAnything) {
            if (Device.IsConnected() && !this.waitingForResponse) {

              MonoBehExtensions.StartCoroutine(this, new MonoBehExtensions.CoroutineTask(this.SendBuys));

              MonoBehExtensions.CancelInvoke(this, new MonoBehExtensions.Task(this.TrySending));
            }
            else
            {
              this.Reinvoke(new MonoBehExtensions.Task(this.TrySending), 30f);
            }
        }
    }

    public static void Load()
    {
      ShopHistory.starsSpent = PlayerPrefs.GetInt("SavedShopItems", 0);
    }

    public static void Save()
    {
      PlayerPrefs.SetInt("SavedShopItems", ShopHistory.starsSpent);
    }

    public static void Reset()
    {
      ShopHistory.instance.StopAllCoroutines();
      ShopHistory.instance.CancelInvoke();
    }
}
