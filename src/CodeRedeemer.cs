/*
 * Redeems a code with the game server and reports the outcome through overlays. RedeemCode stores
 * the code statically and calls TryGetting on the singleton built by Create. TryGetting starts Get
 * only when no request is running, the device is online and the user is registered, and otherwise
 * shows an error. Get posts the standard request plus the code and a hash, then hands the reply to
 * ParseResponse or shows a no-network error. Success updates diamonds, shows a success overlay and
 * raises SuccessEvent.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJSON;
using System.Collections.Generic;

public class CodeRedeemer : MonoBehaviour
{
    private static bool created;

    private static CodeRedeemer instance;

    private bool isWorking;

    /// <summary>
    /// Raised only after a successful redemption, once the success overlay is shown.
    /// </summary>
    public static event Action SuccessEvent;

    public static void Create()
    {
        if (!created)
        {
            instance = CreationHelper.SpawnScriptInstance<CodeRedeemer>(PersistentAnchor.Get());
            instance.Init();
            created = true;
        }
    }

    private void Init()
    {
    }

    #region interface

    #region redeem

    private static string currentCode;

    /// <summary>
    /// Needs Create to have run first. During a running request the call is dropped, though
    /// currentCode is still replaced.
    /// </summary>
    public static void RedeemCode(string code)
    {
        currentCode = code;
        instance.TryGetting();
    }

    private void TryGetting()
    {
        if (!isWorking)
        {
            if (Device.IsConnected())
            {
                if (User.IsRegistered())
                {
                    this.StartCoroutine(Get);
                }
                else
                {
                    ErrorOverlay.ShowStandardError();
                }
            }
            else
            {
                ErrorOverlay.ShowNoNet();
            }
        }
    }

    private string CreateRequest()
    {
        var rootPacket = Request.CreateStandard();
        // Adds the code to the fields from Request.CreateStandard.
        rootPacket.Add("code", currentCode);

        return Json.Serialize(rootPacket);
    }

    private System.Collections.IEnumerator Get()
    {
        isWorking = true;

        // Hidden again as the first step of ParseResponse, or on a network error.
        LoadingOverlay.Toggle(true);

        string packedRequest = CreateRequest();

        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRequest);
        sendForm.AddField("hash", Hasher.HashWWW(packedRequest));

        WWW www = new WWW(@"https://game-api.example/api.php/addCode", sendForm);

        yield return www;

        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            ParseResponse(www.text);
        }
        else
        {
            LoadingOverlay.Toggle(false);
            ErrorOverlay.ShowNoNet();
        }
        // ParseResponse catches its own errors, so the flag clears both after a reply and after a
        // network failure.
        isWorking = false;

        yield return null;
    }

    private void ParseResponse(string response)
    {
        LoadingOverlay.Toggle(false);
        try
        {
            Message redeemedMessage = new Message(response);
            // Success requires Message to report no error and a valid server status.
            if (redeemedMessage.error == null && redeemedMessage.serverStatusValid)
            {
                Dictionary<string, System.Object> dataObject = redeemedMessage.data;
                if (dataObject.ContainsKey("diamonds_actual"))
                {
                    // The server total replaces the local count rather than adding to it, so 150
                    // sets 150 diamonds. A non-numeric string throws into the catch.
                    int diamondsActual = System.Convert.ToInt32(dataObject["diamonds_actual"]);
                    PlayerInfo.SetDiamonds(diamondsActual);
                    SuccessOverlay.Show("Gratki!", "Masz teraz\n" + diamondsActual + " diamentow!");
                }
                else
                {
                    // Without the key, the unchanged local count is shown.
                    SuccessOverlay.Show("Gratki!", "Masz teraz\n" + PlayerInfo.Diamonds + " diamentow!");
                }

                if (SuccessEvent != null)
                {
                    SuccessEvent();
                }
            }
            else
            {
                // Only the server codes code_used and not_found get their own messages; any other
                // failure shows the standard error.
                if (redeemedMessage.serverErrorCode == "code_used")
                {
                    ErrorOverlay.Show("KOD ZOSTAŁ JUŻ WYKORZYSTANY");
                }
                else if (redeemedMessage.serverErrorCode == "not_found")
                {
                    ErrorOverlay.Show("NIE ZNALEZIONO POPRAWNEGO KODU");
                }
                else
                {
                    ErrorOverlay.ShowStandardError();
                }
                
            }
        }
        catch (Exception)
        {
            ErrorOverlay.ShowStandardError();
        }
    }

    #endregion
    #endregion
}
