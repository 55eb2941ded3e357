using UnityEngine;
using EventExtensions;

// The start of the game (GameController.Awake and Start) and the reset of the account's data on
// logout.
public static class Global
{
	// The account's data was cleared (logout or a switch to another account)
	public static event EventDelegate ResetCompletedEvent;

	// Set from the server's answer about a running contest
	public static bool isCompetitionActive;

	// The anchor the persistent objects of the last Init live under. Once it is destroyed (a fresh
	// start of the engine), Init runs again.
	private static MonoBehaviour initializedAnchor;

	public static void Init() {
		if(initializedAnchor) {
			return;
		}
		initializedAnchor = PersistentAnchor.GetBehaviour();

		// The saved data first: the managers below read the account in their Create.
		User.Load();
		PlayerInfo.Load();
		PowerupManager.Load();
		Stats.Load();
		Achievements.Load();
		QualityManager.Load();
		Options.Load();
		ShopHistory.Load();

		HardwareBackHandler.Init();
		PopupManager.Init();

		PhraseFilesManager.Init();
		FontMaterialManager.Init();
		SignMaterialManager.Init();
		LetterMaterialManager.Init();
		TextureLoader.Create();

		SpecialEvents.Init();

		RunHistory.Create();
		ShopManager.Create();
		ShopHistory.Create();
		GameDataGetter.Create();
		SurveyManager.Create();
		DiamondGetter.Create();
		FBShareSender.Create();
		CodeRedeemer.Create();
		StatsGetter.Create();
		LogoutRequestor.Create();
		InstallIDChecker.Create();
		InstallIDChanger.Create();
		FBTokenChanger.Create();
		// The Facebook plugin answers through this instance (it hooks the events in Awake).
		CreationHelper.SpawnScriptInstance<FBConnection>(PersistentAnchor.Get());
		BillboardGetter.Create();
		GPCapManager.Create();
	}

	// After the first street is built: a logout found while loading is carried out now.
	public static void LateInit() {
		RunHistory.LateInit();
	}

	// Clears the account's data: on logout (fullReset, which also ends the Facebook session) and
	// when a Facebook login turns out to belong to another account, whose data is loaded next.
	// Settings and the first-run flags stay.
	public static void Reset(bool fullReset) {
		// Requests still waiting for the old account are dropped.
		RunHistory.Reset();
		ShopHistory.Reset();
		FBShareSender.Reset();
		InstallIDChecker.Reset();
		InstallIDChanger.Reset();
		FBTokenChanger.Reset();

		User.Reset();
		PlayerInfo.Reset();
		PowerupManager.Reset();
		Stats.Reset();
		Achievements.Reset();
		ShopHistory.CoinsSpent = 0;
		ShopHistory.hasBoughtAnything = false;
		PopupManager.Reset();
		ConsecutiveLaunchChecker.Reset();

		if(fullReset) {
			FBConnection.Reset(true);
		}

		PlayerPrefs.Save();

		ResetCompletedEvent.Fire();
	}
}
