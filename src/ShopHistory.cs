/*
 * Tracks what the player spent in the shop and reports the current shop state to the server after
 * purchases. ItemPurchased marks that something was bought, and PurchasingFinished then starts a
 * send if the user is registered and online. A reply that parses resets both the spent count and
 * that mark. The spent count is a static value kept in PlayerPrefs through Load and Save.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopHistory : MonoBehaviour {
    public static bool hasBoughtAnything;
    private static bool created = false;
    private static ShopHistory instance;
    private bool waitingForResponse;
    private const string savedShopStatusPrefsName = "SavedShopItems";
    private static int starsSpent;

    /// <summary>
    /// Every assignment is written to PlayerPrefs at once through Save.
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

    /// <summary>
    /// Only the first call builds the object. PurchasingFinished and Reset go through instance, so
    /// this must run before them.
    /// </summary>
    public static void Create()
    {
        if (ShopHistory.created)
            return;
        GameObject historyObject = new GameObject("ShopHistory");
        historyObject.transform.parent = PersistentAnchor.Get();
        historyObject.AddComponent<ShopHistory>().Init();
        ShopHistory.created = true;
    }

    private void Init()
    {
        ShopHistory.instance = this;
    }

    private void Start()
    {
    }

    public static void ItemPurchased(ShopItemID id, int num)
    {
        // TrySending sends nothing while this flag is false.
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

    private string PackBuysForSending()
    {
        // Sends absolute current values rather than the items just bought: lives, level, upgrade
        // levels and one entry per outfit. Outfit entries are keyed Outfit + index + 1, so
        // unlockedOutfits[0] goes under Outfit + 1, matching the keys ShopManager grants from.
        Dictionary<string, object> request = Request.CreateStandard();
        request.Add("installation_id", User.InstallID);
        Dictionary<string, object> shopItems = new Dictionary<string, object>();
        shopItems.Add(ShopItemID.ExtraLife.ToIntString(), PowerupManager.ExtraLives);
        shopItems.Add(ShopItemID.LevelUp.ToIntString(), PlayerInfo.Level);
        shopItems.Add(ShopItemID.UpgradeMagnet.ToIntString(), PowerupManager.MagnetLevel);
        shopItems.Add(ShopItemID.UpgradeTurbo.ToIntString(), PowerupManager.TurboLevel);
        shopItems.Add(ShopItemID.UpgradeExtraTime.ToIntString(), PowerupManager.ExtraTimeLevel);
        shopItems.Add(ShopItemID.UpgradeDoubleCoins.ToIntString(), PowerupManager.DoubleCoinsLevel);
        for (int index = 0; index < PlayerInfo.unlockedOutfits.Length; ++index)
            shopItems.Add(((int)ShopItemID.Outfit + index + 1).ToString(), PlayerInfo.unlockedOutfits[index].ToBit());
        Dictionary<string, object> data = new Dictionary<string, object>();
        data.Add("shop_items", shopItems);
        data.Add("stars_spent", ShopHistory.CoinsSpent);
        request.Add("data", data);
        return MiniJSON.Json.Serialize(request);
    }

    private IEnumerator SendBuys()
    {
        this.waitingForResponse = true;
        string packedBuys = this.PackBuysForSending();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedBuys);
        sendForm.AddField("hash", Hasher.HashWWW(packedBuys));
        WWW www = new WWW("https://game-api.example/api.php/shop", sendForm);
        // The Timeout is cancelled only when a non-empty reply arrives.
        this.Reinvoke(this.Timeout, WWWParams.timeToRespond);
        yield return www;
        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            this.CancelInvoke(this.Timeout);
            this.ParseResponse(www.text);
        }
        this.waitingForResponse = false;
        yield return null;
    }

    private void ParseResponse(string response)
    {
        try
        {
            ResponseParser.Parse(response);
            // These are reset only after Parse succeeds. On any failure the count and flag stay
            // set, so the next PurchasingFinished sends them again.
            ShopHistory.CoinsSpent = 0;
            ShopHistory.hasBoughtAnything = false;
        }
        catch (Exception)
        {
        }
    }

    /// <summary>
    /// Stops the send and clears the flag; no retry is scheduled here.
    /// </summary>
    private void Timeout()
    {
        this.StopCoroutine(this.SendBuys);
        this.waitingForResponse = false;
    }

    private void TrySending()
    {
        // With nothing bought or an unregistered user this does nothing; when offline or busy it
        // retries later.
        if (User.IsRegistered() && ShopHistory.hasBoughtAnything) {
            if (Device.IsConnected() && !this.waitingForResponse) {

              this.StartCoroutine(this.SendBuys);

              this.CancelInvoke(this.TrySending);
            }
            else
            {
              this.Reinvoke(this.TrySending, WWWParams.timeToRetrySending);
            }
        }
    }

    public static void Load()
    {
      // Until this is called, the spent count stays 0.
      ShopHistory.starsSpent = PlayerPrefs.GetInt(savedShopStatusPrefsName, 0);
    }

    public static void Save()
    {
      PlayerPrefs.SetInt(savedShopStatusPrefsName, ShopHistory.starsSpent);
    }

    public static void Reset()
    {
      // Stops the send and the retry timers; the spent count and the flag are left unchanged.
      ShopHistory.instance.StopAllCoroutines();
      ShopHistory.instance.CancelInvoke();
    }
}
