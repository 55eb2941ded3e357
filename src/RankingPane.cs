/*
 * Shows one of two rankings in a shared rolling list, with page 0 for the first ranking and page 1
 * for the second. Each ranking reports back through the callbacks set in Awake. A freshness flag
 * per ranking lets page switches reuse data that is already loaded. Hide and a Facebook login
 * clear both flags, so the next view fetches again. Page 0 also drives the contest notices, the
 * friend-invite bonus and the login prompt.
 */
using UnityEngine;

public class RankingPane : MonoBehaviour, IHardwareBackable
{
	public Ranking firstRanking;
	public Ranking secondRanking;
	public RollingList rollingList;
	
	private int page;
	/// <summary>
	/// Set by a successful fetch, and cleared by ForceRefresh and by Hide.
	/// </summary>
	private bool isFirstRankingFresh;
	private bool isSecondRankingFresh;

	public GameObject loadingLabel;
	public GameObject errorLabel;
	public RankingNotification contestActiveNotif;
	public RankingNotification contestInactiveNotif;
	public GameObject friendInviteBonusDisplay;	
	public GameObject loginFBPrompt;
   public ButtonFlipper buttonFlipper;

	void Awake()
	{
		firstRanking.SetActions(FirstRankingGetSuccess, FirstRankingGetFail);
		secondRanking.SetActions(SecondRankingGetSuccess, SecondRankingGetFail);

		User.LoggedIntoFB += ForceRefresh;
	}

	void OnDestroy()
	{
		User.LoggedIntoFB -= ForceRefresh;
	}

	private void FirstRankingGetSuccess()
	{
		isFirstRankingFresh = true;

		// A result for a page that is not on screen only marks that ranking fresh. It is shown
		// when the player switches to that page.
		if(page == 0){
			PopulateCurrentPage();
		}
	}
	private void FirstRankingGetFail()
	{
		if(page == 0){
			ToggleError(true);
			ToggleLoading(false);
		}
	}
	private void SecondRankingGetSuccess()
	{
		isSecondRankingFresh = true;

		if(page == 1){
			PopulateCurrentPage();
		}
	}
	private void SecondRankingGetFail()
	{
		if(page == 1){
			ToggleError(true);
			ToggleLoading(false);
		}
	}

	private void PopulateCurrentPage()
	{
		ToggleLoading(false);
		ToggleError(false);
		
		if(page == 0){
			rollingList.Populate(firstRanking);

			if(User.HasFB()){
				if(firstRanking.contestActive){
					contestActiveNotif.Set(firstRanking.rankTitle, firstRanking.rankMessage, firstRanking.url);
					contestInactiveNotif.Toggle(false);
					// The bonus offer shows only while the last contest the player invited friends
					// for has a lower id than the current one, for example 4 against 5.
					friendInviteBonusDisplay.SetActive(User.LastInvitedFriendsContestID < firstRanking.contestId);
				}
				else{
					contestInactiveNotif.Set(firstRanking.rankTitle, firstRanking.rankMessage, firstRanking.url);
					contestActiveNotif.Toggle(false);
					friendInviteBonusDisplay.SetActive(false);
				}

				loginFBPrompt.SetActive(false);
			}
			else{
				loginFBPrompt.SetActive(true);
				contestActiveNotif.Toggle(false);
				contestInactiveNotif.Toggle(false);
			}
		}
		else if(page == 1){
			rollingList.Populate(secondRanking);

			loginFBPrompt.SetActive(false);
			contestActiveNotif.Toggle(false);
			contestInactiveNotif.Toggle(false);
		}

		rollingList.Reset();
	}
	private void ToggleLoading(bool enable)
	{
		loadingLabel.SetActive(enable);
	}
	private void ToggleError(bool enable)
	{
		errorLabel.SetActive(enable);
	}

	private void SwitchPageTo(int newPage)
	{
		// Switching to the page already shown does nothing, so it neither refetches nor flips the
		// buttons.
		if(page != newPage){
			ToggleError(false);
			rollingList.Hide();
			
			page = newPage;
			GetRankingForCurrentPage();

         buttonFlipper.Flip();
		}
	}
	/// <summary>
	/// Uses the cached ranking when it is fresh. Otherwise it starts a fetch and shows the loading
	/// label until a callback clears it.
	/// </summary>
	private void GetRankingForCurrentPage()
	{
		if(page == 0){
			if(isFirstRankingFresh)
				PopulateCurrentPage();
			else{
				firstRanking.GetRanking();
				ToggleLoading(true);
			}
		}
		else{
			if(isSecondRankingFresh)
				PopulateCurrentPage();
			else{
				secondRanking.GetRanking();
				ToggleLoading(true);
			}
		}
	}
	private void ForceRefresh()
	{
		isFirstRankingFresh = isSecondRankingFresh = false;
		GetRankingForCurrentPage();
	}

	public void Show()
	{
		gameObject.SetActive(true);
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Ranking);

		// Every Show starts on the first page.
		page = 0;
		rollingList.Hide();
		GetRankingForCurrentPage();

		if(buttonFlipper != null)
			buttonFlipper.Reset();

		HardwareBackHandler.Register(this);
	}
	public void Hide()
	{
		gameObject.SetActive(false);
		// Pending requests are cancelled and the freshness flags are cleared, so reopening the
		// pane fetches again.
		firstRanking.Cancel();
		secondRanking.Cancel();

		isFirstRankingFresh = isSecondRankingFresh = false;
		ToggleError(false);
		ToggleLoading(false);
		
		PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
		HardwareBackHandler.Deregister(this);
	}

	private void SwitchToFirstPageAction()
	{
		SwitchPageTo(0);
	}
	private void SwitchToSecondPageAction()
	{
		SwitchPageTo(1);
	}

	private void InviteFriendsAction()
	{
		FBConnection.
			InviteFriends(FriendsInvited);
	}
	private void FriendsInvited()
	{
		// The 1000-coin reward is granted once per contest id, because that id is recorded right
		// after the reward.
		if(User.LastInvitedFriendsContestID < firstRanking.contestId){
			PlayerInfo.AddCoins(1000);
			User.LastInvitedFriendsContestID = firstRanking.contestId;
			friendInviteBonusDisplay.SetActive(false);
		}
	}

	private void OpenURLAction()
	{
		Application.OpenURL(firstRanking.url);
	}

	public void HardwareBackAction()
	{
		Hide();
	}
}
