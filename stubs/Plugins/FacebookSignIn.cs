// Library stand-in: the Facebook sign-in plugin that FBConnection calls. It signs in the account
// given by the setting GAME_FB_ACCOUNT ("<id>;<email>;<friend id>,<friend id>", email and friends
// optional) and fails when none is set. Every call answers at once through the events below, which
// FBConnection hooks; the access token is "token-<id>".
using System;
using System.Collections.Generic;
using Prime31;

public static class FacebookSignIn
{
	public static event Action SessionOpened;
	public static event Action<P31Error> LoginFailed;
	public static event Action ReauthSucceeded;
	public static event Action<P31Error> ReauthFailed;
	public static event Action<object> GraphRequestCompleted;
	public static event Action<P31Error> GraphRequestFailed;
	public static event Action<string> DialogCompleted;
	public static event Action<P31Error> DialogFailed;

	// The signed-in account (id, email, friends); null while no session is open
	private static string[] account;

	public static bool IsSessionOpen { get { return account != null; } }

	/// <summary>Empty while no session is open.</summary>
	public static string AccessToken { get { return account == null ? string.Empty : "token-" + account[0]; } }

	public static void Login() { SignIn(SessionOpened, LoginFailed); }

	/// <summary>Asks again for the open session's permissions; the account is read from the setting again.</summary>
	public static void Reauthorize() { SignIn(ReauthSucceeded, ReauthFailed); }

	private static void SignIn(Action succeeded, Action<P31Error> failed)
	{
		account = ReadSetting();
		if(account == null) {
			failed?.Invoke(NoAccount());
		} else {
			succeeded?.Invoke();
		}
	}

	public static void Logout() { account = null; }

	/// <summary>The signed-in user, answered as a dictionary with "id" and "email".</summary>
	public static void RequestUser()
	{
		if(account == null) {
			GraphRequestFailed?.Invoke(NoAccount());
		} else {
			GraphRequestCompleted?.Invoke(new Dictionary<string, object> { { "id", account[0] }, { "email", account[1] } });
		}
	}

	/// <summary>
	/// The invite dialog, signed in by the setting by itself: the friends listed there are invited and
	/// the answer names them as "to[n]=<id>" pairs (none when no friend is listed, as when the player
	/// closes the dialog).
	/// </summary>
	public static void ShowInviteDialog()
	{
		string[] inviter = ReadSetting();
		if(inviter == null) {
			DialogFailed?.Invoke(NoAccount());
			return;
		}
		List<string> pairs = new List<string>();
		foreach(string friend in inviter[2].Split(',', StringSplitOptions.RemoveEmptyEntries)) {
			pairs.Add("to[" + pairs.Count + "]=" + friend);
		}
		DialogCompleted?.Invoke(string.Join("&", pairs));
	}

	/// <summary>id, email and friends (missing parts empty); null when no account is set.</summary>
	private static string[] ReadSetting()
	{
		string setting = Environment.GetEnvironmentVariable("GAME_FB_ACCOUNT");
		if(string.IsNullOrEmpty(setting)) {
			return null;
		}
		string[] parts = setting.Split(';');
		Array.Resize(ref parts, 3);
		for(int i = 0; i < parts.Length; i++) {
			parts[i] = parts[i] ?? string.Empty;
		}
		return parts;
	}

	private static P31Error NoAccount()
	{
		return new P31Error { message = "No Facebook account is signed in" };
	}
}
