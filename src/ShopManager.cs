/*
 * Handles shop purchases with the server in two steps. Buy or BuyOutfit stores the item id and Buy
 * mode in static fields and calls TryGetting. TryGetting starts Get when the device is online and
 * the user registered, and otherwise shows an error. On a valid Buy reply the delivered items are
 * granted locally and ItemPurchasedEvent fires. Confirm then reuses the same path in Deliver mode
 * to send the granted items to the second endpoint. isWorking blocks a new request until the
 * current reply has been handled.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

using UnityEngine;

public class ShopManager : MonoBehaviour {
    /// <summary>
    /// Set at the start of Get and cleared before a reply is parsed or after a network error; while
    /// it is set, TryGetting ignores calls.
    /// </summary>
    private bool isWorking;
    private static bool created;
    private static ShopManager instance;
    /// <summary>
    /// These are static, so a call made while a request is running still overwrites them, even
    /// though TryGetting then ignores it; Get parses the reply by the mode of its own request.
    /// </summary>
    private static ShopManager.RequestMode currentMode;
    private static int currentItemToBuy;
    private static Dictionary<string, object> currentItemsToConfirm;

    /// <summary>
    /// Raised after the items are granted, before the success overlay and the confirmation request.
    /// </summary>
    public static event Action ItemPurchasedEvent;

    /// <summary>
    /// Chooses which overlay ShowError displays.
    /// </summary>
    public enum ErrorType
    {
        NoNet,
        Standard,
    }

    public enum RequestMode
    {
        Buy,
        Deliver,
        GetUserData,
    }

    public static void Create()
    {
        if (ShopManager.created)
            return;
        ShopManager.instance = CreationHelper.SpawnScriptInstance<ShopManager>(PersistentAnchor.Get());
        ShopManager.instance.Init();
        ShopManager.created = true;
    }

    private void Init()
    {

    }

    public static void Buy(ShopItemID itemID)
    {
        ShopManager.currentItemToBuy = (int) itemID;
        ShopManager.currentMode = ShopManager.RequestMode.Buy;
        ShopManager.instance.TryGetting();
    }

    public static void BuyOutfit(int outfitID)
    {
        // Outfit item ids are Outfit + outfitID. AwardItems maps a reply key Outfit + n to outfit
        // n - 1, so a key of Outfit + 1 unlocks outfit 0.
        ShopManager.currentItemToBuy = (int) ShopItemID.Outfit + outfitID;
        ShopManager.currentMode = ShopManager.RequestMode.Buy;
        ShopManager.instance.TryGetting();
    }

    private static void Confirm(Dictionary<string, object> itemsToConfirm)
    {
        // Called from inside ParseBuyResponse while the first Get is still running. It can start a
        // second Get only because ParseBuyResponse has already cleared isWorking.
        ShopManager.currentMode = ShopManager.RequestMode.Deliver;
        ShopManager.currentItemsToConfirm = itemsToConfirm;
        ShopManager.instance.TryGetting();
    }

    private void TryGetting() {
        if (this.isWorking)
            return;
        // Nothing is retried here: offline shows the no-network overlay, and an unregistered user
        // gets the standard error.
        if (Device.IsConnected()) {
            if (User.IsRegistered())
                this.StartCoroutine(this.Get);
            else
                this.ShowError(ShopManager.ErrorType.Standard);
        }
        else
            this.ShowError(ShopManager.ErrorType.NoNet);
    }

    private string CreateRequest()
    {
        Dictionary<string, object> request = Request.CreateStandard();
        // GetUserData adds no field of its own, so only the standard fields are sent.
        switch (ShopManager.currentMode)
        {
            case ShopManager.RequestMode.Buy:
                request.Add("item_id", currentItemToBuy.ToString());
                break;
            case ShopManager.RequestMode.Deliver:
                request.Add("items", ShopManager.currentItemsToConfirm);
                break;
        }
        return Json.Serialize(request);
    }

    private IEnumerator Get()
    {
        this.isWorking = true;
        // Only purchases show the loading overlay; ShowError and ShowSuccess both hide it again.
        if (ShopManager.currentMode == ShopManager.RequestMode.Buy)
            LoadingOverlay.Toggle(true);
        bool isBuyMode = ShopManager.currentMode == ShopManager.RequestMode.Buy;
        // Every mode other than Buy goes to the second URL.
        string url = isBuyMode ? "https://game-api.example/api.php/Buy" : "https://game-api.example/api.php/ReceiveBuy";
        string packedRequest = this.CreateRequest();
        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRequest);
        sendForm.AddField("hash", Hasher.HashWWW(packedRequest));
        WWW www = new WWW(url, sendForm);
        yield return www;
        // On success isWorking stays set until the parse method clears it; a failed transfer
        // clears it here and shows the no-network error.
        if (www.error == null && !string.IsNullOrEmpty(www.text)) {
            if (isBuyMode)
                this.ParseBuyResponse(www.text);
            else
                this.ParseConfirmResponse(www.text);
        }
        else {
            this.isWorking = false;
            this.ShowError(ShopManager.ErrorType.NoNet);
        }
        yield return null;
    }

    private void ParseBuyResponse(string response)
    {
        // Cleared first so that Confirm below can start its own request.
        this.isWorking = false;
        try
        {
            Message message = new Message(response);
            // The reply counts only when Message reports no error, a valid status and an empty
            // server error code. The not_enough_diamonds code gets its own message with the
            // no_diamonds action.
            if (message.error == null && message.serverStatusValid && string.IsNullOrEmpty(message.serverErrorCode))
            {
                Dictionary<string, object> data = message.data;
                if (data.ContainsKey("shop_items_for_delivery"))
                {
                    Dictionary<string, object> itemsBought = data["shop_items_for_delivery"] as Dictionary<string, object>;
                    // Keys are copied to an array because removing entries while enumerating
                    // throws. Entries with a count of 0 are dropped, so {"12": 1, "13": 0} becomes
                    // {"12": 1}.
                    string[] keys = new string[itemsBought.Keys.Count];
                    itemsBought.Keys.CopyTo(keys, 0);
                    for (int index = 0; index < keys.Length; ++index)
                    {
                        if (Convert.ToInt32(itemsBought[keys[index]]) == 0)
                            itemsBought.Remove(keys[index]);
                    }
                    if (data.ContainsKey("diamonds_actual"))
                        PlayerInfo.SetDiamonds(Convert.ToInt32(data["diamonds_actual"]));
                    // Items are granted here, before the confirmation request is sent.
                    this.AwardItems(itemsBought);
                    if (ShopManager.ItemPurchasedEvent != null)
                        ShopManager.ItemPurchasedEvent();
                    this.ShowSuccess();
                    ShopManager.Confirm(itemsBought);
                }
                else
                    this.ShowError(ShopManager.ErrorType.Standard);
            }
            else if (message.serverErrorCode == "not_enough_diamonds")
                this.ShowError("NIE MASZ WYSTARCZAJĄCEJ ILOŚCI DIAMENTÓW", "no_diamonds");
            else
                this.ShowError(ShopManager.ErrorType.Standard);
        }
        catch (Exception)
        {
            this.ShowError(ShopManager.ErrorType.Standard);
        }
    }

    private void ParseConfirmResponse(string response) {
        this.isWorking = false;
        try {
            Message message = new Message(response);
            // The server error code is not checked here. The reply is accepted when it contains
            // shop_items_bought, and success shows nothing.
            if (message.error == null && message.serverStatusValid) {
                Dictionary<string, object> data = message.data;
                if (!data.ContainsKey("shop_items_bought"))
                    this.ShowError(ShopManager.ErrorType.Standard);
            }
            else
                this.ShowError(ShopManager.ErrorType.Standard);
        }
        catch (Exception) {
            this.ShowError(ShopManager.ErrorType.Standard);
        }
    }

    private void ShowError(ShopManager.ErrorType errorType) {
        LoadingOverlay.Toggle(false);
        if (errorType == ShopManager.ErrorType.NoNet)
            ErrorOverlay.ShowNoNet();
        else
            ErrorOverlay.ShowStandardError();
    }

    private void ShowError(string message, string actionName = "")
    {
        LoadingOverlay.Toggle(false);
        if (string.IsNullOrEmpty(actionName))
            ErrorOverlay.Show(message);
        else
            ErrorOverlay.Show(message, actionName);
    }

    private void ShowSuccess()
    {
        LoadingOverlay.Toggle(false);
        ErrorOverlay.Toggle(false);
    }

    private void AwardItems(Dictionary<string, object> data)
    {
        // Each known key adds its count to the matching counter, and absent keys change nothing. A
        // non-numeric count throws, which ParseBuyResponse turns into the standard error.
        if (data == null)
            return;
        string key = ShopItemID.DoublePoints.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.DoublePointBoosts += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.LevelBoost.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.LevelBoosts += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.MegaStart.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.MegaHeadStartBoosts += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.MorePowerups.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.MorePowerupsBoosts += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.UltraMagnet.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.UltraMagnetBoosts += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.LevelUp.ToIntString();
        if (data.ContainsKey(key)) {
            PlayerInfo.Level += Convert.ToInt32(data[key]);
        }
        // Runs after the level change and before the power-up levels below.
        PlayerInfo.Save();
        key = ShopItemID.ExtraLife.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.ExtraLives += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.UpgradeTurbo.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.TurboLevel += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.UpgradeDoubleCoins.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.DoubleCoinsLevel += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.UpgradeMagnet.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.MagnetLevel += Convert.ToInt32(data[key]);
        }
        key = ShopItemID.UpgradeExtraTime.ToIntString();
        if (data.ContainsKey(key)) {
            PowerupManager.ExtraTimeLevel += Convert.ToInt32(data[key]);
        }
        // Checks keys Outfit + 1 through Outfit + 45. A key unlocks outfit index - 1 only when its
        // value is the string "1"; a numeric 1 or any other value is skipped.
        for (int index = 1; index < 46; ++index)
        {
            string outfitKey = ((int) ShopItemID.Outfit + index).ToString();
            if (data.ContainsKey(outfitKey) && data[outfitKey] as string == "1") {
                PlayerInfo.UnlockOutfit(index - 1);
            }
                
        }
    }
}
