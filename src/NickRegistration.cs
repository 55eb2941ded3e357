/*
 * Registers the player with the game server by nick, by FB credentials, or both, and applies the
 * account data the server returns. Each Register method stores its credentials in fields, and
 * TrySending starts the Send coroutine, which posts the JSON with its hash and arms a timeout.
 * ParseResponse then adopts the returned account, adds FB to the current one, or holds the result
 * in pendingRegData until AcceptPendingData confirms it. Outcomes go out through SuccessEvent,
 * ConfirmationRequiredEvent and FailEvent. LoadUserData copies level, currencies, purchases, stats
 * and achievements into local player state, and GetUserData refreshes that state from the server.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class NickRegistration : MonoBehaviour
{
	#region Singleton
	/// <summary>
	/// Set in Awake, so the last component to awaken is the one returned; it stays null until one
	/// has awakened.
	/// </summary>
	private static NickRegistration _instance = null;
	public static NickRegistration instance { get { return _instance; } }
	#endregion
	
	public static event EventExtensions.EventDelegate SuccessEvent;
	public static event EventExtensions.EventDelegate ConfirmationRequiredEvent;
	public static event EventExtensions.EventDelegate<string> FailEvent;

	/// <summary>
	/// Registration result held back until the player confirms. isFBOnly makes AcceptPendingData
	/// attach FB to the current user instead of replacing the user.
	/// </summary>
	public struct RegData
	{
		public string id;
		public string nick;
		public string fbMail;
		public Dictionary<string, object> data;

		public bool isFBOnly;

		public RegData(string id, string fbMail, Dictionary<string, object> data)
		{
			isFBOnly = true;
			this.id = id;
			this.nick = string.Empty;
			this.fbMail = fbMail;
			this.data = data;
		}
		public RegData(string id, string nick, string fbMail, Dictionary<string, object> data)
		{
			isFBOnly = false;
			this.id = id;
			this.nick = nick;
			this.fbMail = fbMail;
			this.data = data;
		}

		public bool IsEmpty()
		{
			return id == string.Empty && nick == string.Empty && fbMail == string.Empty && data == null;
		}
	}
	
	private string registrationNick = string.Empty;
	private string registrationFBID = string.Empty;
	private string registrationFBMail = string.Empty;
	private string registrationFBToken = string.Empty;
	/// <summary>
	/// -1 means the server returned no installation id. ParseResponse copies it to User.InstallID
	/// only when it is not -1, but AcceptPendingData copies it unconditionally.
	/// </summary>
	public int pendingInstallID = -1;

	public RegData pendingRegData;

	private void Awake()
	{
		_instance = this;
		// Fetches saved account data from the server as soon as the component starts.
		GetUserData();
	}

	public void RegisterNick(string nick)
	{
		registrationNick = nick;

		// Clearing the FB fields makes a nick-only request send empty FB values.
		registrationFBID = string.Empty;
		registrationFBMail = string.Empty;
		registrationFBToken = string.Empty;
		TrySending();
	}

	public void RegisterFB(string email, string id, string token)
	{
		registrationNick = string.Empty;
		
		registrationFBID = id;
		registrationFBMail = email;
		registrationFBToken = token;
		TrySending();
	}
	public void RegisterFB(string email, string token)
	{
		registrationNick = string.Empty;

		// The id comes from the current FB session rather than from the caller.
		registrationFBID = FBConnection.GetID();
		registrationFBMail = email;
		registrationFBToken = token;
		TrySending();
	}
	public void RegisterFBAndNick(string nick, string email, string token)
	{
		registrationNick = nick;

		registrationFBID = FBConnection.GetID();
		registrationFBMail = email;
		registrationFBToken = token;
		TrySending();
	}
	

	private void TrySending()
	{
		// Without a connection no request is made and FailEvent fires at once with a fixed
		// message.
		if(Device.IsConnected())
			this.StartCoroutine(Send);
		else
			EventExtensions.EventExtensions.Fire(FailEvent, "POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
	}
	
	private string PackForSending()
	{
		Dictionary<string, object> registrationData = new Dictionary<string, object>();

		// A registered user attaches FB to the existing account: the user and installation ids go
		// at the top level, and the FB values are nested under data with the token as
		// access_token. A new user sends the FB fields and the nick flat, with the token as
		// facebook_token.
		if(User.IsRegistered())
		{
			registrationData.Add("user_id", User.ID);
			registrationData.Add("installation_id", User.InstallID);
			Dictionary<string, object> data = new Dictionary<string, object>();
			data.Add("facebook_id", registrationFBID);
			data.Add("facebook_login", registrationFBMail);
			data.Add("access_token", registrationFBToken);
			registrationData.Add("data", data);
		}
		else
		{
			registrationData.Add("facebook_id", registrationFBID);
			registrationData.Add("facebook_login", registrationFBMail);
			registrationData.Add("facebook_token", registrationFBToken);

			registrationData.Add("nick", registrationNick);
		}

		string json = Json.Serialize(registrationData);
		return json;
	}



	private IEnumerator Send()
	{
		string packedInfo = PackForSending();
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", packedInfo);
		sendForm.AddField("hash", Hasher.HashWWW(packedInfo));
		
		// IsRegistered is read again here, so the endpoint matches the body PackForSending built
		// only if registration state did not change in between.
		WWW www = new WWW(User.IsRegistered() ? "https://game-api.example/api.php/fbAddAccount" : "https://game-api.example/api.php/registerUser", sendForm);

		// The timeout is cancelled only on an error-free, non-empty reply. After a network error
		// or an empty body it still fires and reports failure.
		this.Reinvoke(Timeout, WWWParams.timeToRespond);

		yield return www;
		
		if(www.error == null && !string.IsNullOrEmpty(www.text))
		{
			this.CancelInvoke(Timeout);
			ParseResponse(www.text);
		}
		
		yield return null;
	}

	public IEnumerator TestWWW()
	{
		WWW www = new WWW("https://www.google.pl");
		yield return www;
	}
	
	private void Timeout()
	{
		this.StopCoroutine(Send);
		EventExtensions.EventExtensions.Fire(FailEvent, "NIE OTRZYMANO ODPOWIEDZI W ROZSĄDNYM CZASIE. SPRÓBUJ PÓŹNIEJ");
	}

	private void ParseResponse(string response)
	{
		try
		{
			var responseMessage = Json.Deserialize(response) as Dictionary<string, object>;
			// The outer object must carry json and hash, and the hash must match the json text,
			// before the inner JSON is read.
			if(!Hasher.IsHashOf(responseMessage["json"] as string, responseMessage["hash"] as string))
				throw new Exception("Malformed data");
			
			Dictionary<string, object> data = Json.Deserialize(responseMessage["json"] as string) as Dictionary<string, object>;
			int status = Convert.ToInt32(data["status"]);
			if(status == 1 || status == 0)
			{
				// -2 marks that the server named no existing account.
				string existingID = "-2";
				pendingInstallID = data.ContainsKey("installation_id") ? Convert.ToInt32(data["installation_id"]) : -1;
				Dictionary<string, object> existingAccountData = null;
				bool isLogged = false;

				if(data.ContainsKey("data"))
				{
					existingAccountData = data["data"] as Dictionary<string, object>;
					if(existingAccountData != null)
					{
						if(existingAccountData.ContainsKey("existing_id"))
							existingID = existingAccountData["existing_id"] as string;
						// An is_logged value of 1 sends the flow to the confirmation branch
						// instead of applying the account now.
						if(existingAccountData.ContainsKey("is_logged"))
							isLogged = Convert.ToInt32(existingAccountData["is_logged"]) == 1;
					}
				}

				if(!isLogged)
				{
					// A registered user whose FB belongs to a different existing account switches
					// to that account. Local state is reset, the account's data is loaded, and the
					// user is set to the existing id while keeping the current nick.
					if(User.IsRegistered() && (existingID != "-2") && User.ID != existingID)
					{
						string nick = User.Nick;
						Global.Reset(false);

						if(existingAccountData != null)
							LoadUserData(existingAccountData);

						User.Set(existingID, nick, registrationFBMail);

						GetUserData();
					}
					else
					{
						// For a new user the id is the existing account's when one was named,
						// otherwise the issued user_id. pendingRegData is filled as well, even
						// though the result is already applied.
						if(!User.IsRegistered())
						{
							string id = existingID != "-2" ? existingID : data["user_id"] as string;
							User.Set(id, registrationNick, registrationFBMail);
							pendingRegData = new RegData(id, registrationNick, registrationFBMail, existingAccountData);
						}
						else
						{
							// Linking FB to the current account also grants 500 coins.
							User.AddFB(registrationFBMail, string.Empty);
							PlayerInfo.AddCoins(500);
						}
					
						if(existingAccountData != null)
							LoadUserData(existingAccountData);

						GetUserData();
					}

					if(pendingInstallID != -1)
						User.InstallID = pendingInstallID;

					EventExtensions.EventExtensions.Fire(SuccessEvent);
				}
				else
				{
					// Registered users get an FB-only pending record, so accepting it only
					// attaches FB; new users get a full record including the nick.
					if(User.IsRegistered())
						pendingRegData = new RegData(existingID, registrationFBMail, existingAccountData);
					else
						pendingRegData = new RegData(existingID, registrationNick, registrationFBMail, existingAccountData);

					LoadingOverlay.Toggle(false);
					EventExtensions.EventExtensions.Fire(ConfirmationRequiredEvent);
				}
			}
			else
			{
				// Any other status throws, so the catch reports the server message, or a fixed
				// fallback, through FailEvent.
				if(data.ContainsKey("message"))
					throw new Exception(data["message"] as string);
				else
					throw new Exception("Wystąpił błąd przy rejestracji, spróbuj później");
			}
		}
		catch(Exception e)
		{
			// Every failure ends here, including a missing key or a hash mismatch. When an FB mail
			// was involved, the FB session is reset and the stored mail cleared.
			EventExtensions.EventExtensions.Fire(FailEvent, e.Message);
			if(!string.IsNullOrEmpty(registrationFBMail))
			{
				FBConnection.Reset(true);
				registrationFBMail = null;
			}
		}
	}
	private void LoadUserData(Dictionary<string, object> data)
	{
		// Each field is applied only when present, except gold and platinum caps, which drop to 0
		// when absent.
		if(data.ContainsKey("level"))
			PlayerInfo.Level = Convert.ToInt32(data["level"]);
		if(data.ContainsKey("diamonds_actual"))
			PlayerInfo.SetDiamonds(Convert.ToInt32(data["diamonds_actual"]));
		if(data.ContainsKey("gold_caps_current"))
			PlayerInfo.GoldCaps = Convert.ToInt32(data["gold_caps_current"]);
		else
			PlayerInfo.GoldCaps = 0;
		if(data.ContainsKey("platinum_caps_current"))
			PlayerInfo.PlatinumCaps = Convert.ToInt32(data["platinum_caps_current"]);
		else
			PlayerInfo.PlatinumCaps = 0;
		if(data.ContainsKey("shop_items_bought"))
		{
			var shopItems = data["shop_items_bought"] as Dictionary<string, object>;
			string id = ShopItemID.ExtraLife.ToIntString();
			// Consumable counts are bought minus used (none when absent from the used list), clamped
			// at 0, and set only when both lists exist; for example 5 bought and 7 used gives 0.
			if(data.ContainsKey("shop_items_used"))
			{
				var shopItemsUsed = data["shop_items_used"] as Dictionary<string, object>;
				if(shopItems.ContainsKey(id))
					PowerupManager.ExtraLives = Mathf.Clamp(Convert.ToInt32(shopItems[id]) - Convert.ToInt32(shopItemsUsed.ContainsKey(id) ? shopItemsUsed[id] : 0), 0, int.MaxValue);
				
				id = ShopItemID.DoublePoints.ToIntString();
				if(shopItems.ContainsKey(id))
					PowerupManager.DoublePointBoosts = Mathf.Clamp(Convert.ToInt32(shopItems[id]) - Convert.ToInt32(shopItemsUsed.ContainsKey(id) ? shopItemsUsed[id] : 0), 0, int.MaxValue);
				
				id = ShopItemID.LevelBoost.ToIntString();
				if(shopItems.ContainsKey(id))
					PowerupManager.LevelBoosts = Mathf.Clamp(Convert.ToInt32(shopItems[id]) - Convert.ToInt32(shopItemsUsed.ContainsKey(id) ? shopItemsUsed[id] : 0), 0, int.MaxValue);
				
				id = ShopItemID.MegaStart.ToIntString();
				if(shopItems.ContainsKey(id))
					PowerupManager.MegaHeadStartBoosts = Mathf.Clamp(Convert.ToInt32(shopItems[id]) - Convert.ToInt32(shopItemsUsed.ContainsKey(id) ? shopItemsUsed[id] : 0), 0, int.MaxValue);
				
				id = ShopItemID.MorePowerups.ToIntString();
				if(shopItems.ContainsKey(id))
					PowerupManager.MorePowerupsBoosts = Mathf.Clamp(Convert.ToInt32(shopItems[id]) - Convert.ToInt32(shopItemsUsed.ContainsKey(id) ? shopItemsUsed[id] : 0), 0, int.MaxValue);
				
				id = ShopItemID.UltraMagnet.ToIntString();
				if(shopItems.ContainsKey(id))
					PowerupManager.UltraMagnetBoosts = Mathf.Clamp(Convert.ToInt32(shopItems[id]) - Convert.ToInt32(shopItemsUsed.ContainsKey(id) ? shopItemsUsed[id] : 0), 0, int.MaxValue);
			}

			// Upgrade levels are taken directly from the bought counts and are applied even when
			// no used list exists.
			id = ShopItemID.UpgradeTurbo.ToIntString();
			if(shopItems.ContainsKey(id))
				PowerupManager.TurboLevel = Convert.ToInt32(shopItems[id]);

			id = ShopItemID.UpgradeDoubleCoins.ToIntString();
			if(shopItems.ContainsKey(id))
				PowerupManager.DoubleCoinsLevel = Convert.ToInt32(shopItems[id]);

			id = ShopItemID.UpgradeMagnet.ToIntString();
			if(shopItems.ContainsKey(id))
				PowerupManager.MagnetLevel = Convert.ToInt32(shopItems[id]);

			id = ShopItemID.UpgradeExtraTime.ToIntString();
			if(shopItems.ContainsKey(id))
				PowerupManager.ExtraTimeLevel = Convert.ToInt32(shopItems[id]);
			
			// Outfits use keys 101 to 145, and only a value of exactly 1 unlocks one; key 101
			// unlocks outfit index 0, and key 145 unlocks index 44.
			for(int i = 1; i <= 45; ++i)
			{
				string outfitID = (100 + i).ToString();
				if(shopItems.ContainsKey(outfitID))
				{
					int val = Convert.ToInt32(shopItems[outfitID]);
					if(val == 1)
					{
						PlayerInfo.UnlockOutfit(i - 1);
					}
				}
			}
		}
		
		// Saves player info before stats and achievements are applied.
		PlayerInfo.Save();

		if(data.ContainsKey("stats"))
		{
			var storedStats = data["stats"] as Dictionary<string, object>;
			foreach(KeyValuePair<string, object> stat in storedStats)
			{
				// Stat keys must be numeric strings; a non-numeric key throws out of LoadUserData.
				Stats.SetStatValue(int.Parse(stat.Key), Convert.ToInt64(stat.Value));
			}
			
			Stats.Save();
		}
		
		if(data.ContainsKey("achievement"))
		{
			var storedAchievements = data["achievement"] as Dictionary<string, object>;
			foreach(KeyValuePair<string, object> achievementEntry in storedAchievements)
			{
				// Only entries equal to 1 unlock anything; nothing is locked here.
				if(Convert.ToInt32(achievementEntry.Value) == 1)
					Achievements.UnlockByID(int.Parse(achievementEntry.Key));
			}
		}
	}

	public void AcceptPendingData()
	{
		// A pending record is applied the same way ParseResponse applies a direct success, then
		// the overlay hides and SuccessEvent fires. With nothing pending, FailEvent fires instead.
		if(!pendingRegData.IsEmpty())
		{
			if(pendingRegData.isFBOnly)
				User.AddFB(pendingRegData.fbMail, pendingRegData.id);
			else
				User.Set(pendingRegData.id, pendingRegData.nick, pendingRegData.fbMail);

			if(pendingRegData.data != null)
				LoadUserData(pendingRegData.data);

			GetUserData();

			// Copied even when it is -1.
			User.InstallID = pendingInstallID;
			LoadingOverlay.Toggle(false);
			EventExtensions.EventExtensions.Fire(SuccessEvent);
		}
		else
			EventExtensions.EventExtensions.Fire(FailEvent, "WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
	}
	
	public void CancelRegistration()
	{
		EventExtensions.EventExtensions.Fire(FailEvent, "REJESTRACJA PRZERWANA");
		// Cancelling also resets the FB session.
		FBConnection.Reset(true);
	}

	public void FailRegistration()
	{
		EventExtensions.EventExtensions.Fire(FailEvent, "WYSTĄPIŁ BŁĄD.\nSPRÓBUJ PÓŹNIEJ");
	}


	public void GetUserData()
	{
		this.StartCoroutine(RequestUserData);
	}

	private IEnumerator RequestUserData()
	{
		// Builds a standard request body and hashes it the same way as the registration post.
		string request = Json.Serialize(Request.CreateStandard());
		
		WWWForm sendForm = new WWWForm();
		sendForm.AddField("json", request);
		sendForm.AddField("hash", Hasher.HashWWW(request));
		
		WWW www = new WWW("https://game-api.example/api.php/getUserData", sendForm);
		yield return www;
		
		// This request has no timeout, and a failed or empty reply is simply ignored.
		if(www.error == null && !string.IsNullOrEmpty(www.text))
			ParseUserDataResponse(www.text);
		
		yield return null;
	}

	private void ParseUserDataResponse(string response)
	{
		try
		{
			Message message = new Message(response);
			// Data loads only when parsing succeeded and the status is valid. Any exception, such
			// as one from null data, is swallowed.
			if(message.error == null && message.serverStatusValid)
			{
				LoadUserData(message.data);
			}
		}
		catch(Exception)
		{
		}
	}
}
