/*
 * A single-instance popup that asks the player to reconnect Facebook and shows a rewards image.
 * Init stores the instance and a cache folder, then fetches the award when online. Reinitialize
 * also asks whether a competition is running and sets Global.isCompetitionActive. The award image
 * comes from the cache when its file name matches, and otherwise is downloaded, saved as PNG and
 * shown. Reconnect chains Facebook login, token send and closing, and subscribes each handler only
 * for its own step.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using MiniJSON;
using UnityEngine;

public class FBAskConnectPopup : MonoBehaviour, IHardwareBackable
{
	/// <summary>
	/// Set in Init; it ends with a separator, so file names are appended directly.
	/// </summary>
	private static string imageCacheURI;
    public static FBAskConnectPopup instance;
    public Renderer rewardsRenderer;

	private string CreateRequest()
	{
		return Json.Serialize(Request.CreateStandard());
	}

	IEnumerator Get()
	{
		// The same serialized string goes in the json field and, through Hasher, in the hash
		// field.
		var packedRequest = CreateRequest();

		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));

		WWW www = new WWW("https://game-api.example/api.php/getCompetitionAward", sendForm);
		yield return www;

		// The response is parsed only on an error-free, non-empty reply; otherwise the image stays
		// as it was.
		if (www.error == null && !string.IsNullOrEmpty(www.text))
			ParseResponse(www.text);
		
		yield return null;
	}

	IEnumerator GetCompetition()
	{
		var packedRequest = CreateRequest();

		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedRequest);
		sendForm.AddField("hash", Hasher.HashWWW(packedRequest));

		WWW www = new WWW("https://game-api.example/api.php/getCompetition", sendForm);
		yield return www;

		if (www.error == null && !string.IsNullOrEmpty(www.text))
			ParseCompetitionResponse(www.text);

		yield return null;
	}

	IEnumerator DownloadImage(string imageURI)
	{
		WWW www = new WWW(imageURI);
		yield return www;

		if (www.error == null && www.texture != null)
		{
			var png = www.texture.EncodeToPNG();
			Directory.CreateDirectory(imageCacheURI);
			// The cache file is named after the URI's last segment, for example "x/award.png"
			// gives "award.png", which is the name ParseResponse compares against.
			File.WriteAllBytes(imageCacheURI + Path.GetFileName(imageURI), png);
		}

		// Called whatever the download outcome, so a missing texture hides the renderer.
		SetImage(www.texture);
	}

	private void SetImage(Texture image)
	{
		if (image == null)
            rewardsRenderer.enabled = false;
		else
		{
			rewardsRenderer.enabled = true;
            rewardsRenderer.sharedMaterial.mainTexture = image;
		}
	}

	private void ParseResponse(string response)
	{
		var oldFiles = new Dictionary<string, Texture2D>();
		try
		{
			// Every cached file is decoded into a texture keyed by file name; a missing folder
			// leaves the dictionary empty.
			var oldFileNames = Directory.GetFiles(imageCacheURI);
			foreach (var name in oldFileNames)
			{
				var data = File.ReadAllBytes(name);
				oldFiles[Path.GetFileName(name)] = new Texture2D(1, 1);
				oldFiles[Path.GetFileName(name)].LoadImage(data);
			}
		}
		catch (DirectoryNotFoundException) { }

		Texture2D loaded = null;
		try
		{
			var result = new Message(response);

			// The image counts as absent when the key is missing, empty or the literal text "null"
			// in any case.
			if (result.data.ContainsKey("image") && !string.IsNullOrEmpty((string)result.data["image"])
			    && ((string)result.data["image"]).ToLower() != "null")
			{
				// Removes every backslash, so an escaped "a\/b.png" becomes "a/b.png".
				result.data["image"] = Regex.Replace((string)result.data["image"], @"\\", string.Empty);
				var loadedLocaly = false;

				// A matching file is reused and every other cached file is deleted, so the cache
				// keeps at most the current image.
				foreach (var file in oldFiles)
				{
					if (file.Key == Path.GetFileName((string)result.data["image"]))
					{
						loadedLocaly = true;
						loaded = file.Value;
					}
					else
						File.Delete(imageCacheURI + file.Key);
				}

				if (!loadedLocaly)
					PersistentAnchor.GetBehaviour().StartCoroutine(DownloadImage((string)result.data["image"]));
			}
			// While a download is pending, or when there is no image, loaded is null and the
			// renderer is hidden.
			SetImage(loaded);
		}
		catch (System.Exception) { }
	}

	private void ParseCompetitionResponse(string response)
	{
		// Cleared first, so a missing, non-numeric or unparsable id leaves it false.
		Global.isCompetitionActive = false;

		try
		{
			var result = new Message(response);

			int competitionID;
			// A non-string id throws in the cast, and the catch leaves the flag false.
			if (result.data.ContainsKey("id") && int.TryParse((string)result.data["id"], out competitionID))
				Global.isCompetitionActive = true;
		}
		catch (System.Exception) { }
	}

	void SetupRewardsImage()
	{
		if (Device.IsConnected())
			PersistentAnchor.GetBehaviour().StartCoroutine(Get());
	}

	void CheckCompetition()
	{
		if (Device.IsConnected())
			PersistentAnchor.GetBehaviour().StartCoroutine(GetCompetition());
	}

	public void Init()
    {
        instance = this;
        imageCacheURI = Application.persistentDataPath + Path.DirectorySeparatorChar + "Cache" + Path.DirectorySeparatorChar
            + "RewardsPhotos" + Path.DirectorySeparatorChar;
        SetupRewardsImage();
    }

    public void Reinitialize()
    {
		CheckCompetition();
        SetupRewardsImage();
    }

    public static void Toggle(bool enable)
    {
        // Does nothing until Init has set instance.
        if (instance)
        {
            instance.gameObject.SetActive(enable);
            if (enable)
            {
                // Reset removes all handlers, so reopening drops any login still in progress.
                instance.Reset();
                HardwareBackHandler.Register(instance);
            }
            else
            {
                HardwareBackHandler.Deregister(instance);
            }
        }
    }

    void Reset()
    {
        FBConnection.SuccessEvent -= AccessTokenAcquired;
        FBConnection.FailEvent -= Error;
        FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
    }

    void Reconnect()
    {
        FBConnection.SuccessEvent += AccessTokenAcquired;
        FBConnection.FailEvent += Error;

        // The overlay stays up until a failed send, Error or TokenSendCompleted turns it off.
        LoadingOverlay.Toggle(true);
        FBConnection.Login(true);
    }

    void AccessTokenAcquired()
    {
        FBConnection.SuccessEvent -= AccessTokenAcquired;
        FBConnection.FailEvent -= Error;
        FBTokenChanger.RequestCompletedEvent += TokenSendCompleted;
        // When Send returns false, the completion handler is removed again and a no-network error
        // is shown.
        if (!FBTokenChanger.Send(FBConnection.GetToken()))
        {
            FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
            LoadingOverlay.Toggle(false);
            ErrorOverlay.ShowNoNet();
        }
    }

    void Error(string reason)
    {
        LoadingOverlay.Toggle(false);
        ErrorOverlay.Show(reason);
        FBConnection.SuccessEvent -= AccessTokenAcquired;
        FBConnection.FailEvent -= Error;
    }

    void TokenSendCompleted(bool success)
    {
        FBTokenChanger.RequestCompletedEvent -= TokenSendCompleted;
        // A successful send closes the popup; the overlay is hidden either way.
        if (success)
            Toggle(false);
        else
            ErrorOverlay.ShowStandardError();
        LoadingOverlay.Toggle(false);
    }

    void ReconnectAction()
    {
        Reconnect();
    }

    void CloseAction()
    {
        HardwareBackAction();
    }

    public void HardwareBackAction()
    {
        Toggle(false);
    }
}
