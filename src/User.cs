using UnityEngine;
using EventExtensions;

// The player's account: the id the server gave, the nick, the linked Facebook login and the
// install id. The account keys are kept in SecurePrefs, the choices in PlayerPrefs.
public static class User
{
	// Fired when a Facebook login is linked to the account
	public static event EventDelegate LoggedIntoFB;

	private const string idPrefsKey = "UserID";
	private const string nickPrefsKey = "UserNick";
	private const string fbMailPrefsKey = "UserFBMail";
	private const string installIDPrefsKey = "UserInstallID";
	private const string autoPostPrefsKey = "UserAutoPost";
	private const string invitedContestPrefsKey = "UserInvitedContest";

	private static string id = string.Empty;
	private static string nick = string.Empty;
	private static string fbMail = string.Empty;
	private static int installID = -1;
	private static bool wantsAutoPost;
	private static int lastInvitedFriendsContestID = -1;

	// Empty until the server registers the player
	public static string ID {
		get { return id; }
	}

	public static string Nick {
		get { return nick; }
	}

	// -1 when the server gave no install id
	public static int InstallID {
		get { return installID; }
		set {
			installID = value;
			Save();
		}
	}

	// Whether finished runs are posted to Facebook
	public static bool WantsAutoPost {
		get { return wantsAutoPost; }
		set {
			wantsAutoPost = value;
			Save();
		}
	}

	// The last contest for which friends were invited; -1 when none
	public static int LastInvitedFriendsContestID {
		get { return lastInvitedFriendsContestID; }
		set {
			lastInvitedFriendsContestID = value;
			Save();
		}
	}

	public static bool IsRegistered() {
		return !string.IsNullOrEmpty(id);
	}

	public static bool HasFB() {
		return !string.IsNullOrEmpty(fbMail);
	}

	// The account the server registered (or found); fbMail is empty for a nick-only account.
	public static void Set(string id, string nick, string fbMail) {
		User.id = id ?? string.Empty;
		User.nick = nick ?? string.Empty;
		User.fbMail = fbMail ?? string.Empty;
		Save();

		if(HasFB()) {
			LoggedIntoFB.Fire();
		}
	}

	// Links a Facebook login to the account; a non-empty id is the account the login belongs to.
	public static void AddFB(string fbMail, string id) {
		User.fbMail = fbMail ?? string.Empty;
		if(!string.IsNullOrEmpty(id)) {
			User.id = id;
		}
		Save();

		if(HasFB()) {
			LoggedIntoFB.Fire();
		}
	}

	public static void Load() {
		id = SecurePrefs.GetString(idPrefsKey);
		nick = SecurePrefs.GetString(nickPrefsKey);
		fbMail = SecurePrefs.GetString(fbMailPrefsKey);
		if(!int.TryParse(SecurePrefs.GetString(installIDPrefsKey, "-1"), out installID)) {
			installID = -1;
		}
		wantsAutoPost = PlayerPrefs.GetInt(autoPostPrefsKey, 0) == 1;
		lastInvitedFriendsContestID = PlayerPrefs.GetInt(invitedContestPrefsKey, -1);
	}

	private static void Save() {
		SecurePrefs.SetString(idPrefsKey, id);
		SecurePrefs.SetString(nickPrefsKey, nick);
		SecurePrefs.SetString(fbMailPrefsKey, fbMail);
		SecurePrefs.SetString(installIDPrefsKey, installID.ToString());
		PlayerPrefs.SetInt(autoPostPrefsKey, wantsAutoPost.ToBit());
		PlayerPrefs.SetInt(invitedContestPrefsKey, lastInvitedFriendsContestID);
		PlayerPrefs.Save();
	}

	// Logout: no account any more
	public static void Reset() {
		id = string.Empty;
		nick = string.Empty;
		fbMail = string.Empty;
		installID = -1;
		wantsAutoPost = false;
		lastInvitedFriendsContestID = -1;
		Save();
	}
}
