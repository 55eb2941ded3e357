/*
 * Fetches billboard data from the game server through one hidden object under PersistentAnchor.
 * Create builds it and calls TryGetting, which starts the Get coroutine when the device is online
 * and the user is registered, and otherwise reschedules itself. Get posts a JSON request with a
 * hash and passes the reply to ParseResponse, which hands the first billboard URL to
 * TextureGetter. isWorking blocks overlapping requests, and hasReceivedBillboards ends requesting
 * once a reply is accepted.
 */
using UnityEngine;
using System.Collections;
using System;
using MiniJSON;
using System.Collections.Generic;

public class BillboardGetter : MonoBehaviour
{
    private static bool created;

    private static BillboardGetter instance;

    private Texture2D billboard1Texture;
    private Texture2D billboard2Texture;
    private Texture2D bannerTexture;

    private const string texturesPath = "Billboards/";

    public static void Create()
    {
        // Repeated calls keep the first instance.
        if (!created)
        {
            GameObject newGameObject = new GameObject("BillboardGetter");
            newGameObject.transform.parent = PersistentAnchor.Get();
            instance = newGameObject.AddComponent<BillboardGetter>();
            instance.Init();
            created = true;
        }
    }

    private void Init()
    {
        // This loaded texture is what TextureGetter receives together with the downloaded URL.
        billboard1Texture = Resources.Load(texturesPath + "billboard1_replacable") as Texture2D;
        TryGetting();
    }

    #region interface

    #region get

    private static bool hasReceivedBillboards = false;

    private static bool isWorking = false;

    public static void GetBillboards()
    {
        // Needs Create to have run first, since it calls through instance.
        if (!hasReceivedBillboards)
        {
            instance.TryGetting();
        }
    }

    private void TryGetting()
    {
        if (!isWorking)
        {
            if (Device.IsConnected() && User.IsRegistered())
            {
                this.StartCoroutine(Get);
            }
            else
            {
                // Retries are scheduled only here; while isWorking is set, a call simply returns.
                this.Reinvoke(TryGetting, WWWParams.timeToRetrySending);
            }
        }
    }

    private string CreateRequest()
    {
        Dictionary<string, System.Object> rootPacket = new Dictionary<string, System.Object>();
        rootPacket.Add("user_id" , User.ID);
        Dictionary<string, System.Object> data = new Dictionary<string, System.Object>();

        rootPacket.Add("data", data);

        return Json.Serialize(rootPacket);
    }

    private System.Collections.IEnumerator Get()
    {
        isWorking = true;

        string packedRequest = CreateRequest();

        WWWForm sendForm = new WWWForm();
        sendForm.AddField("json", packedRequest);
        sendForm.AddField("hash", Hasher.HashWWW(packedRequest));

        WWW www = new WWW(@"https://game-api.example/api.php/getBanners", sendForm);

        yield return www;

        if (www.error == null && !string.IsNullOrEmpty(www.text))
        {
            ParseResponse(www.text);
        }
        else
        {
            // Clearing the flag lets a later GetBillboards call try again; no retry is scheduled
            // from here.
            isWorking = false;
        }

        yield return null;
    }

    private void ParseResponse(string response)
    {
        try
        {
            Dictionary<string, System.Object> dataObject = ResponseParser.Parse(response);
            if (dataObject != null && dataObject.Count > 0)
            {
                // A missing key throws into the catch, which clears isWorking.
                string billboard1Url = dataObject["bilboard_1"] as string;
                if (!string.IsNullOrEmpty(billboard1Url))
                {
                    TextureGetter.GetTexture(billboard1Url, billboard1Texture);
                }
                // Set even when the URL is empty, which stops further GetBillboards requests.
                hasReceivedBillboards = true;
            }
            else
            {
                isWorking = false;
            }
        }
        catch (Exception)
        {
            isWorking = false;
        }
    }

    #endregion


    #endregion
}
