using System;
using UnityEngine;
using Xunit;

// The Facebook account link: signing in the account the setting names, the failures, and the
// friend invite from the rankings.
public class FacebookTests : GameTest, IDisposable
{
	// The logins that succeeded, and what RegisterPane's handler reads at the last one
	int successes;
	string seen;

	public FacebookTests()
	{
		// The one FBConnection Global.Init makes.
		User.Load();
		PlayerInfo.Load();
		Spawn<FBConnection>();
		FBConnection.SuccessEvent += Succeeded;
	}

	public void Dispose()
	{
		FBConnection.SuccessEvent -= Succeeded;
	}

	void Succeeded()
	{
		successes++;
		seen = FBConnection.GetID() + " " + FBConnection.GetMail() + " " + FBConnection.GetToken();
	}

	static void Account(string setting)
	{
		Environment.SetEnvironmentVariable("GAME_FB_ACCOUNT", setting);
	}

	[Fact]
	public void LoginGivesTheAccountToTheSuccessHandlers()
	{
		Account("42;ann@example.com");
		FBConnection.Login(true);
		Assert.Equal("42 ann@example.com token-42", seen);
	}

	[Fact]
	public void ASignedInLoginAnswersAtOnceUntilTheGameLogsOut()
	{
		Account("42;ann@example.com");
		FBConnection.Login(true);
		// Another account set on the device: the signed-in one still answers.
		Account("7;bob@example.com");
		FBConnection.Login(true);
		Assert.Equal(2, successes);
		Assert.Equal("42", FBConnection.GetID());

		// The full reset of the game's logout (Global.Reset) ends the session; the next login
		// signs in the account now set.
		FBConnection.Reset(true);
		Assert.Equal("", FBConnection.GetMail());
		Assert.Equal("", FBConnection.GetToken());
		FBConnection.Login(true);
		Assert.Equal(3, successes);
		Assert.Equal("7", FBConnection.GetID());
	}

	[Fact]
	public void ReconnectWithoutAnAccountShowsTheErrorAndALaterLoginWorks()
	{
		Spawn<LoadingOverlay>().Init();
		ErrorOverlay errors = Spawn<ErrorOverlay>();
		errors.errorMessageDisplay = errors.gameObject.AddComponent<ShadowedTextMesh>();
		errors.Init();
		errors.gameObject.SetActive(false);
		FBProblemPopup popup = Spawn<FBProblemPopup>();
		popup.Init();

		// The player taps reconnect on the Facebook problem popup with no account signed in.
		popup.gameObject.SendMessage("ReconnectAction");
		Assert.True(errors.gameObject.activeSelf);
		Assert.Equal("No Facebook account is signed in".FitIn(20, true), errors.errorMessageDisplay.Text);
		Assert.Equal("", FBConnection.GetToken());

		// The failure cleared the working flag: a login once an account is set goes through.
		Account("42;ann@example.com");
		FBConnection.Login(true);
		Assert.Equal(1, successes);
		Assert.Empty(Host.exceptions);
	}

	[Fact]
	public void UnfinishedLookupsAreAskedAgainOnlyOnceTheLoginIsNotWorking()
	{
		// No email given: the lookup fails and leaves the mail empty.
		Account("42;");
		FBConnection.Login(true);
		Assert.Equal("", FBConnection.GetMail());
		// The next login asks the open session again.
		Account("42;ann@example.com");
		FBConnection.Login(true);
		Assert.Equal(1, successes);

		// No id given: the login stays working, so another one waits for it...
		FBConnection.Reset(true);
		Account(";bob@example.com");
		FBConnection.Login(true);
		Account("7;bob@example.com");
		FBConnection.Login(true);
		Assert.Equal(1, successes);
		// ...until RegisterPane's time-out clears it.
		FBConnection.ClearWorking();
		FBConnection.Login(true);
		Assert.Equal(2, successes);
		Assert.Equal("7", FBConnection.GetID());
	}

	[Fact]
	public void InvitingFromTheRankingsPaysTheBonusOnlyWhenSomeoneIsInvited()
	{
		// The rankings pane as the scene holds it, the current contest's id 5
		GameObject paneObject = new GameObject("RankingPane");
		paneObject.SetActive(false);
		RankingPane pane = paneObject.AddComponent<RankingPane>();
		pane.firstRanking = Spawn<Ranking>();
		pane.firstRanking.contestId = 5;
		pane.secondRanking = Spawn<Ranking>();
		pane.friendInviteBonusDisplay = new GameObject("Bonus");
		paneObject.SetActive(true);
		int coins = PlayerInfo.Coins;

		// No friend listed: the dialog closes with no one invited.
		Account("42;ann@example.com");
		pane.gameObject.SendMessage("InviteFriendsAction");
		Assert.Equal(coins, PlayerInfo.Coins);
		Assert.Equal(0, PlayerPrefs.GetInt("invitedFriends"));

		Account("42;ann@example.com;100,200");
		pane.gameObject.SendMessage("InviteFriendsAction");
		Assert.Equal(coins + 1000, PlayerInfo.Coins);
		Assert.Equal(5, User.LastInvitedFriendsContestID);
		Assert.False(pane.friendInviteBonusDisplay.activeSelf);
		Assert.Equal(1, PlayerPrefs.GetInt("invitedFriends"));
		Assert.Empty(Host.exceptions);
	}
}
