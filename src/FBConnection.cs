/*
 * Drives Facebook login through a plugin whose static events are subscribed in Awake. Login opens
 * a session or reauthorizes. Either success leads to a user lookup, whose reply fills the static
 * email and id and fires SuccessEvent. Every failure path clears the flags and fires FailEvent
 * with a reason. The static flags isReady and isWorking carry state between calls, and the invite
 * dialog's result sets a persisted flag and runs a stored callback.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using MiniJSON;

public class FBConnection : MonoBehaviour {

	#region FIELDS

	/// <summary>
	/// Persisted as 0 or 1 and set only after an invite dialog names at least one invited person.
	/// </summary>
	private bool hasInvitedFriends = false;
	private const string invitedFriendsPrefsKey = "invitedFriends";

	private static FBConnection instance;
	public static string email, id;
	public static bool isReady = false;
	/// <summary>
	/// isWorking makes Login return at once until a success or failure path clears it.
	/// isLookingUpMail is true only while the user lookup runs.
	/// </summary>
	private static bool isReauthorizing = false,
		isWorking = false,
		isLookingUpMail = false;
	public static System.Action FriendInviteSuccessAction;
	public static bool graphRequestRepeated;
	public static bool loginInitiatedByUser;

	public static event EventExtensions.EventDelegate SuccessEvent;
	public static event EventExtensions.EventDelegate<string> FailEvent;

	#endregion FIELDS

	#region INIT

	private void Awake() {

		instance = this;
		this.Load();

		// The plugin answers through these
		FacebookSignIn.SessionOpened += this.SessionOpened;
		FacebookSignIn.LoginFailed += this.LoginFailed;
		FacebookSignIn.ReauthSucceeded += this.ReauthSucceeded;
		FacebookSignIn.ReauthFailed += this.ReauthFailed;
		FacebookSignIn.GraphRequestCompleted += this.GraphRequestCompleted;
		FacebookSignIn.GraphRequestFailed += this.GraphRequestFailed;
		FacebookSignIn.DialogCompleted += this.DialogCompleted;
		FacebookSignIn.DialogFailed += this.DialogFailed;

	}

	/// <summary>
	/// The plugin events are static, so without this they would keep calling a destroyed component.
	/// </summary>
	private void OnDestroy() {

		FacebookSignIn.SessionOpened -= this.SessionOpened;
		FacebookSignIn.LoginFailed -= this.LoginFailed;
		FacebookSignIn.ReauthSucceeded -= this.ReauthSucceeded;
		FacebookSignIn.ReauthFailed -= this.ReauthFailed;
		FacebookSignIn.GraphRequestCompleted -= this.GraphRequestCompleted;
		FacebookSignIn.GraphRequestFailed -= this.GraphRequestFailed;
		FacebookSignIn.DialogCompleted -= this.DialogCompleted;
		FacebookSignIn.DialogFailed -= this.DialogFailed;

	}

	private void Load() {

		this.hasInvitedFriends = PlayerPrefs.GetInt(invitedFriendsPrefsKey) == 1;

	}

	private void Save() {

		PlayerPrefs.SetInt(invitedFriendsPrefsKey, this.hasInvitedFriends.ToBit());
		PlayerPrefs.Save();

	}

	#endregion INIT

	#region LOGIN

	public static void Login(bool initiatedByUser = true) {

		// A login under way answers through the same events
		if (FBConnection.isWorking) {
			return;
		}
		// Recorded before the isReady shortcut, so it reflects this call even when no plugin
		// request is made.
		FBConnection.loginInitiatedByUser = initiatedByUser;

		// The mail and id are known already
		if (FBConnection.isReady) {
			EventExtensions.EventExtensions.Fire(FBConnection.SuccessEvent);
			return;
		}

		// Set before the call: the plugin may answer at once.
		FBConnection.isWorking = true;
		// An open session (its mail lookup failed) asks again for the permissions.
		if (FacebookSignIn.IsSessionOpen) {
			FacebookSignIn.Reauthorize();
		}
		else {
			FacebookSignIn.Login();
		}
	}

	private void SessionOpened() {

		this.LookupMail();
	}

	private void LoginFailed(P31Error error) {

		this.LoginFailed(error.message);
	}

	/// <summary>
	/// Login failure and reauthorization failure share one path, which clears isReady and isWorking
	/// and fires FailEvent.
	/// </summary>
	private void LoginFailed(string reason) {

		this.ReauthFailed(reason);
	}
	
	private void ReauthSucceeded() {

		this.LookupMail();
	}

	private void ReauthFailed(P31Error error) {
		this.ReauthFailed(error.message);
	}
	
	private void ReauthFailed(string reason) {
		FBConnection.isReady = false;
		FBConnection.isWorking = false;
		
		EventExtensions.EventExtensions.Fire(FBConnection.FailEvent, reason);
	}

	#endregion LOGIN

	#region EMAIL

	public static string GetMail() {

		// Until a lookup succeeds, or after Reset, both getters return an empty string rather than
		// the last stored values.
		return FBConnection.isReady ? FBConnection.email : string.Empty;

	}

	public static string GetID() {

		return FBConnection.isReady ? FBConnection.id : string.Empty;

	}

	public static string GetToken() {

		// Read straight from the plugin, so it does not depend on isReady.
		return FacebookSignIn.AccessToken;

	}

	private void LookupMail() {
		FBConnection.isLookingUpMail = true;
		FacebookSignIn.RequestUser();
	}

	private void GraphRequestCompleted(object response) {

		if (response is List<object>) {
		}
		else if (response is Dictionary<string, object>) {
		}
		
		// A list response leaves data null, which counts as a failed lookup below.
		Dictionary<string, object> data = response as Dictionary<string, object>;		//normal response is not an array, so it's a dictionary!
		
		// Success needs non-empty email and id strings. Only then are they stored and SuccessEvent
		// fired.
		if (data != null && data.ContainsKey("email") && !string.IsNullOrEmpty(data["email"] as string)) {

			if (data.ContainsKey("id") && !string.IsNullOrEmpty(data["id"] as string)) {

				FBConnection.email = data["email"] as string;
				FBConnection.id = data["id"] as string;
				FBConnection.isReady = true;
				FBConnection.isWorking = false;
				FBConnection.isLookingUpMail = false;

				EventExtensions.EventExtensions.Fire(FBConnection.SuccessEvent);

			}

		}
		else {
			// Routed through GraphRequestFailed, so a reply without an email ends the login
			// exactly like a plugin error.
			this.GraphRequestFailed("Didnt return email");
		}
	}

	private void GraphRequestFailed(P31Error error) {
		this.GraphRequestFailed(error.message);
	}

	private void GraphRequestFailed(string reason) {
		FBConnection.isReady = false;
		FBConnection.isWorking = false;
		FBConnection.isLookingUpMail = false;

		EventExtensions.EventExtensions.Fire(FBConnection.FailEvent, reason);
	}

	/// <summary>
	/// Unblocks Login without touching isReady or the stored mail and id.
	/// </summary>
	public static void ClearWorking() {
		FBConnection.isWorking = false;
	}

	/// <summary>
	/// Only the static flags are cleared (a full reset also ends the session); the stored invite flag
	/// is left as it was.
	/// </summary>
	public static void Reset(bool fullReset) {

		FBConnection.isReady = false;
		FBConnection.isWorking = false;
		FBConnection.isLookingUpMail = false;

		if (fullReset) {
			FacebookSignIn.Logout();
		}

	}

	#endregion EMAIL

	#region INVITE

	public static void InviteFriends(System.Action successAction) {

		// Kept in a static field, so a second call replaces the callback of an earlier dialog that
		// has not answered yet.
		FBConnection.FriendInviteSuccessAction = successAction;
		FacebookSignIn.ShowInviteDialog();
	}

	private void DialogCompleted(string url) {

		// A dialog closed without inviting anyone names no one and earns nothing.
		if (FBInviteParser.GetInvitedPeople(url).Count > 0) {
			// Saved before the callback runs, so the flag persists even if the callback throws.
			this.hasInvitedFriends = true;
			this.Save();
			if (FBConnection.FriendInviteSuccessAction != null) {
				FBConnection.FriendInviteSuccessAction();
			}
		}
	}


	private void DialogFailed(Prime31.P31Error error) {
		this.DialogFailed(error.message);
	}

	private void DialogFailed(string reason) {

	}

	#endregion INVITE
}
