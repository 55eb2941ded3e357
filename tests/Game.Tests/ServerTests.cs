using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using EventExtensions;
using UnityEngine;
using Xunit;

// The server stand-in's jobs as the game's own network classes use them, and the error paths the
// game handles.
public class ServerTests : SceneTest
{
	readonly NickRegistration registration;

	public ServerTests()
	{
		// The fresh prefs give every class its defaults: no account yet.
		LoadSavedData();
		// The overlays the network classes show (hidden), and the classes that send the runs and register.
		LoadingOverlay loading = Spawn<LoadingOverlay>();
		loading.Init();
		ErrorOverlay error = Spawn<ErrorOverlay>();
		error.errorMessageDisplay = Spawn<ShadowedTextMesh>();
		error.Init();
		SuccessOverlay success = Spawn<SuccessOverlay>();
		success.titleDisplay = Spawn<TextMesh>();
		success.messageDisplay = Spawn<ShadowedTextMesh>();
		success.Init();
		loading.gameObject.SetActive(false);
		error.gameObject.SetActive(false);
		success.gameObject.SetActive(false);
		RunHistory.Create();
		registration = Spawn<NickRegistration>();
		Run(0.1f);
	}

	// A new account on this device, as the registration pane's nick button makes it.
	void Register(string nick)
	{
		User.Reset();
		registration.RegisterNick(nick);
		Run(0.1f);
	}

	static RunData NewRun(int coins, int distance, int diamonds = 0)
	{
		RunData run = new RunData(coins, distance, 0, new List<int>(), new int[9], false, false, 0, 0, 0, 0, 0);
		if(diamonds > 0) {
			// Only the contest runs report the diamonds collected.
			run.AddExtraData(RunData.EXTRA_DIAMONDS_CURRENT, diamonds);
		}
		return run;
	}

	void Send(RunData run)
	{
		RunHistory.AddRun(run);
		Run(0.1f);
	}

	// The error overlay's text on one line, or null while it is hidden.
	static string Shown()
	{
		ErrorOverlay error = ErrorOverlay.instance;
		return error.gameObject.activeSelf ? error.errorMessageDisplay.Text.Replace('\n', ' ') : null;
	}

	[Fact]
	public void AFacebookLoginElsewhereTakesTheAccountOverAndTheFirstDevicesRunsAreRefused()
	{
		// The first device signs in with Facebook and sends a run; the server acknowledges it.
		registration.RegisterFB("ala@example.com", "fb-ala", "token-1");
		Run(0.1f);
		string id = User.ID;
		int firstInstall = User.InstallID;
		Assert.NotEqual("", id);
		Send(NewRun(30, 470));
		Assert.Equal("", SecurePrefs.GetString("SavedRunIDs"));

		// A second device signs in with the same login while the account is in use there.
		User.Reset();
		Stats.Reset();
		int asked = 0;
		EventDelegate ask = () => asked++;
		bool? completed = null;
		EventDelegate<bool> moved = success => { completed = success; if(success) registration.AcceptPendingData(); };
		NickRegistration.ConfirmationRequiredEvent += ask;
		InstallIDChanger.RequestCompletedEvent += moved;
		try {
			registration.RegisterFB("ala@example.com", "fb-ala", "token-2");
			Run(0.1f);
			Assert.Equal(1, asked);
			Assert.False(User.IsRegistered());
			// The player confirms: the install moves here, as RegisterPane sends it, and the account's data comes along.
			// With the server down the move ends as a failure.
			InstallIDChanger.Create();
			server.Stop();
			InstallIDChanger.Send(registration.pendingRegData.id, registration.pendingInstallID);
			Run(0.1f);
			Assert.False(completed);
			server.Start();
			Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
			InstallIDChanger.Send(registration.pendingRegData.id, registration.pendingInstallID);
			Run(0.1f);
		} finally {
			NickRegistration.ConfirmationRequiredEvent -= ask;
			InstallIDChanger.RequestCompletedEvent -= moved;
		}
		Assert.Equal(id, User.ID);
		Assert.NotEqual(firstInstall, User.InstallID);
		Assert.Equal(470, Stats.RecordDistance);

		// The first device's next run is refused for its install, so it logs out once loading ends.
		User.InstallID = firstInstall;
		bool wasLoading = RunHistory.isLoading;
		RunHistory.isLoading = true;
		RunHistory.errorWhileLoading = false;
		try {
			Send(NewRun(10, 90));
			Assert.True(RunHistory.errorWhileLoading);
			Assert.NotEqual("", SecurePrefs.GetString("SavedRunIDs"));
		} finally {
			RunHistory.isLoading = wasLoading;
			RunHistory.errorWhileLoading = false;
		}
	}

	[Fact]
	public void RunsSentAreRankedByPointsAndAddUpToTheDistanceOfAllPlayers()
	{
		server.SetCompetition(7, "Konkurs", "Wygraj nagrodę", "http://konkurs.example/", "http://konkurs.example/nagroda.png");
		Register("Ola");
		Send(NewRun(10, 200));
		Register("Ala");
		Send(NewRun(40, 300));

		// Ala asks: she leads, marked, and the contest's notice comes along.
		Ranking ranking = Spawn<Ranking>();
		bool? received = null;
		ranking.SetActions(() => received = true, () => received = false);
		ranking.GetRanking();
		Run(0.1f);
		Assert.True(received);
		Assert.Equal(new[] { "Ala", "Ola" }, ranking.items.Select(item => item.name));
		Assert.Equal(new[] { "340", "210" }, ranking.items.Select(item => item.points));
		Assert.Equal(new[] { true, false }, ranking.items.Select(item => item.isColored));
		Assert.True(ranking.contestActive);
		Assert.Equal(7, ranking.contestId);
		Assert.Equal("Konkurs", ranking.rankTitle);

		StatsGetter.Create();
		bool? got = null;
		StatsGetter.GetStats(success => got = success);
		Run(0.1f);
		Assert.True(got);
		Assert.Equal("500", Stats.TotalDistanceByAllPlayers);
	}

	[Fact]
	public void AFacebookLoginAddedToANickIsFoundElsewhereAfterLoggingOut()
	{
		// A nick account links a Facebook login: the link pays 500 coins.
		Register("Ala");
		string id = User.ID;
		registration.RegisterFB("ala@example.com", "fb-ala", "token-1");
		Run(0.1f);
		Assert.True(User.HasFB());
		Assert.Equal(500, PlayerInfo.Coins);
		// Three double points bought with a contest run's diamonds, none used yet.
		server.AddShopItem((int)ShopItemID.DoublePoints, 5, 3);
		Send(NewRun(0, 100, 6));
		ShopManager.Create();
		ShopManager.Buy(ShopItemID.DoublePoints);
		Run(0.1f);
		Assert.Equal(3, PowerupManager.DoublePointBoosts);

		// The logout, with what it resets made as Global.Init makes it.
		ShopHistory.Create();
		FBShareSender.Create();
		InstallIDChecker.Create();
		InstallIDChanger.Create();
		FBTokenChanger.Create();
		LogoutRequestor.Create();
		LogoutRequestor.Logout();
		Run(0.1f);
		Assert.False(User.IsRegistered());
		Assert.Null(Shown());

		// The same login, on this or another device, gets the account back without asking.
		int asked = 0;
		EventDelegate ask = () => asked++;
		NickRegistration.ConfirmationRequiredEvent += ask;
		try {
			registration.RegisterFB("ala@example.com", "fb-ala", "token-2");
			Run(0.1f);
		} finally {
			NickRegistration.ConfirmationRequiredEvent -= ask;
		}
		Assert.Equal(0, asked);
		Assert.Equal(id, User.ID);
		Assert.Equal(3, PowerupManager.DoublePointBoosts);
	}

	[Fact]
	public async System.Threading.Tasks.Task TheSurveyRewardComesOnceTheServerHasTheForm()
	{
		Register("Ala");
		// The thank-you popup's prefab and the UI camera it goes under.
		GameObject prefab = Host.CreatePrefab("PopupSmall");
		Popup popup = prefab.AddComponent<Popup>();
		popup.titleDisplay = Spawn<TextMesh>();
		popup.messageDisplay = Spawn<ShadowedTextMesh>();
		popup.shareButton = popup.inviteFriendsButton = popup.actionButton = popup.closeButton = new GameObject("Button");
		Resources.Register("Prefabs/Popups/PopupSmall", prefab);
		Spawn<Camera>().gameObject.AddComponent<UICam>();
		SurveyManager.Create();

		// The player opens the survey and comes back without sending it.
		SurveyManager.OpenSurveyURL();
		Host.ApplicationPause(false);
		Run(0.1f);
		Assert.Equal(0, PlayerInfo.Coins);

		// Sent on the page the browser opened, the next return pays.
		SurveyManager.OpenSurveyURL();
		string page = new Uri(Application.openedURLs.Last()).PathAndQuery;
		(await new HttpClient().GetAsync(server.Url + page.Substring(1))).EnsureSuccessStatusCode();
		Host.ApplicationPause(false);
		Run(0.1f);
		Assert.Equal(1000, PlayerInfo.Coins);
		Assert.True(Popup.instance);
	}

	[Fact]
	public void ACodeGivesItsDiamondsOnceAndAnUnknownCodeIsRefused()
	{
		server.AddCode("LATO2016", 50);
		Register("Ala");
		CodeRedeemer.Create();

		CodeRedeemer.RedeemCode("LATO2016");
		Run(0.1f);
		Assert.Equal(50, PlayerInfo.Diamonds);
		Assert.True(SuccessOverlay.instance.gameObject.activeSelf);
		Assert.Null(Shown());

		CodeRedeemer.RedeemCode("LATO2016");
		Run(0.1f);
		Assert.Equal("KOD ZOSTAŁ JUŻ WYKORZYSTANY", Shown());
		Assert.Equal(50, PlayerInfo.Diamonds);

		CodeRedeemer.RedeemCode("ZIMA2016");
		Run(0.1f);
		Assert.Equal("NIE ZNALEZIONO POPRAWNEGO KODU", Shown());
	}

	[Fact]
	public void RefreshingDiamondsTakesTheServersCountOfTheRunsSent()
	{
		Register("Ala");
		Send(NewRun(0, 100, 12));
		// The device lost its count; the server keeps it.
		PlayerInfo.SetDiamonds(0);
		DiamondGetter.Create();
		DiamondGetter.RefreshDiamonds();
		Run(0.1f);
		Assert.Equal(12, PlayerInfo.Diamonds);
	}

	[Fact]
	public void ABoostBoughtWithTooFewDiamondsIsRefusedAndWithEnoughDelivered()
	{
		server.AddShopItem((int)ShopItemID.DoublePoints, 5, 3);
		Register("Ala");
		ShopManager.Create();
		// The boost's shop entry priced in diamonds.
		GameObject itemObject = new GameObject("DoublePoints");
		itemObject.SetActive(false);
		NormalPowerupItem item = itemObject.AddComponent<NormalPowerupItem>();
		item.numberDisplay = Spawn<TextMesh>();
		item.priceDisplay = Spawn<ShadowedTextMesh>();
		item.shopItemID = ShopItemID.DoublePoints;
		item.diamondPrice = 5;
		itemObject.SetActive(true);

		// The server has no diamonds of the player's, whatever the device shows.
		PlayerInfo.SetDiamonds(20);
		Press(item, "ClickedAction");
		Run(0.1f);
		Assert.Equal("NIE MASZ WYSTARCZAJĄCEJ ILOŚCI DIAMENTÓW", Shown());
		Assert.Equal(0, PowerupManager.DoublePointBoosts);

		// Six diamonds from a contest run pay for a pack of three, whose delivery is confirmed.
		ErrorOverlay.Hide();
		Send(NewRun(0, 100, 6));
		Press(item, "ClickedAction");
		Run(0.1f);
		Assert.Equal(3, PowerupManager.DoublePointBoosts);
		Assert.Equal(1, PlayerInfo.Diamonds);
		Assert.Null(Shown());
	}

	[Fact]
	public void TheServersDateDecidesWhichSpecialEventIsOn()
	{
		// 15:00 UTC on 30 March 2016 is inside the double diamonds of 15:00-19:00 CEST.
		server.Now = new DateTime(2016, 3, 30, 15, 0, 0, DateTimeKind.Utc);
		SpecialEvents.Init();
		Run(0.1f);
		Assert.True(SpecialEvents.IsEventActive(SpecialEvents.EventType.DoubleDiamonds));
		Assert.False(SpecialEvents.IsEventActive(SpecialEvents.EventType.TripleDiamonds));
	}

	[Fact]
	public void ANewerVersionOnTheServerMakesAnUpdatePending()
	{
		server.Version = 4;
		Register("Ala");
		// The first request gets no answer in its 10 s (one long frame): the getter asks again later.
		server.Stop();
		GameDataGetter.Create();
		Host.Frame(10.5f);
		Assert.False(GameDataGetter.instance.IsUpdatePending());
		server.Start();
		Environment.SetEnvironmentVariable("GAME_SERVER_URL", server.Url);
		Run(31f);
		Assert.True(GameDataGetter.instance.IsUpdatePending());
	}

	[Fact]
	public void APopupForTheScreenThePlayerLeftIsKeptForLater()
	{
		server.AddPopup((int)PopupManager.MenuLocation.Shop, (int)PopupData.Type.Small, "Promocja", "Wszystko taniej");
		server.AddPopup((int)PopupManager.MenuLocation.Main, (int)PopupData.Type.Happy, "Witaj", "Miłej gry");
		Register("Ala");
		PopupGetter.Create();
		PopupManager.Reset();
		try {
			// The shop asks for its popup, and the player leaves it before the answer comes.
			PopupManager.currentLocation = PopupManager.MenuLocation.Shop;
			PopupGetter.GetPopupForCurrentLocation();
			PopupManager.currentLocation = PopupManager.MenuLocation.Main;
			Run(0.1f);
			PopupData popup = Assert.Single(PopupManager.popupDatas);
			Assert.Equal("Promocja", popup.title);
			Assert.Equal(PopupManager.MenuLocation.Shop, popup.location);
		} finally {
			PopupManager.Reset();
		}
	}

	[Fact]
	public void ARunningContestIsActiveAndItsPrizeImageShown()
	{
		server.SetCompetition(7, "Konkurs", "Wygraj nagrodę", "http://konkurs.example/", "http://konkurs.example/nagroda.png");
		Register("Ala");
		FBAskConnectPopup popup = Spawn<FBAskConnectPopup>();
		popup.rewardsRenderer = Spawn<Renderer>();
		popup.rewardsRenderer.enabled = false;
		Global.isCompetitionActive = false;
		popup.Init();
		popup.Reinitialize();
		Run(0.2f);
		Assert.True(Global.isCompetitionActive);
		Assert.True(popup.rewardsRenderer.enabled);
		Assert.NotNull(popup.rewardsRenderer.sharedMaterial.mainTexture);
	}

	[Fact]
	public void ARequestWithAWrongHashIsRefusedInTheWayItsCallerReads()
	{
		Register("Ala");
		string json = MiniJSON.Json.Serialize(Request.CreateStandard());
		Func<string, string, string> post = (endpoint, hash) => {
			var form = new FormUrlEncodedContent(new Dictionary<string, string> { { "json", json }, { "hash", hash } });
			return new HttpClient().PostAsync(server.Url + "api.php/" + endpoint, form).Result.Content.ReadAsStringAsync().Result;
		};

		// Message (status 0 and 1 valid) gets another status, with the error code.
		Message refused = new Message(post("getUserDiamonds", "0"));
		Assert.Null(refused.error);
		Assert.False(refused.serverStatusValid);
		Assert.Equal("wrong_hash", refused.serverErrorCode);
		Assert.True(new Message(post("getUserDiamonds", Hasher.HashWWW(json))).serverStatusValid);
		// ResponseParser takes status 0 for the failure.
		Exception e = Assert.ThrowsAny<Exception>(() => ResponseParser.Parse(post("getPopup", "0")));
		Assert.Equal("Error status:BŁĘDNY PODPIS ZAPYTANIA", e.Message);
	}

	[Fact]
	public void WithTheServerDownRegistrationFailsAtItsTimeout()
	{
		server.Stop();
		string failure = null;
		EventDelegate<string> failed = reason => failure = reason;
		NickRegistration.FailEvent += failed;
		try {
			registration.RegisterNick("Ala");
			Run(9.9f);
			Assert.Null(failure);
			Run(0.2f);
			Assert.Equal("NIE OTRZYMANO ODPOWIEDZI W ROZSĄDNYM CZASIE. SPRÓBUJ PÓŹNIEJ", failure);
			Assert.False(User.IsRegistered());
		} finally {
			NickRegistration.FailEvent -= failed;
		}
	}
}
