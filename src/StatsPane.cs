/*
 * Stats and achievements screen with two tabs. Opening it reports the Stats location to
 * PopupManager and registers for the hardware back button. Unless an earlier fetch succeeded, it
 * hides both pages behind a loading overlay while StatsGetter fetches data. The fetch callback
 * clears the loading state and shows the chosen tab, and tab switches are ignored until then.
 */
using UnityEngine;

public class StatsPane : MonoBehaviour, IHardwareBackable
{
    public ButtonFlipper buttonFlipper;
    public GameObject statsPage;
    public GameObject achievPage;
    public GameObject loadingOverlay;
    int currentPage;
    bool dataCurrent;
    bool isLoading;

    public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);

        if (enable)
        {
            PopupManager.ChangedLocation(PopupManager.MenuLocation.Stats);
            HardwareBackHandler.Register(this);
            // A failed fetch leaves dataCurrent false, so the next opening fetches again.
            if (!dataCurrent)
            {
                isLoading = true;

                // Both pages stay hidden until StatsGettingCompleted shows the selected one.
                statsPage.SetActive(false);
                achievPage.SetActive(false);
                loadingOverlay.SetActive(true);
                
                StatsGetter.GetStats(StatsGettingCompleted);
            }
        }
        else
        {
            // Closing sets the popup location back to Main and stops back-button handling.
            PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
            HardwareBackHandler.Deregister(this);
        }
    }

    void SwitchToFirstPageAction()
    {
        // isLoading blocks switching, so a tap cannot show a page over the loading overlay.
        if (!isLoading && currentPage != 0)
        {
            currentPage = 0;
            buttonFlipper.Flip();
            statsPage.SetActive(true);
            achievPage.SetActive(false);
        }
    }

    void SwitchToSecondPageAction()
    {
        if (!isLoading && currentPage != 1)
        {
            currentPage = 1;
            buttonFlipper.Flip();
            statsPage.SetActive(false);
            achievPage.SetActive(true);
        }
    }

    public void HardwareBackAction()
    {
        Toggle(false);
    }

    /// <summary>
    /// Shows the selected tab's page, even on failure, but only a success is remembered as current
    /// data.
    /// </summary>
    void StatsGettingCompleted(bool success)
    {
        dataCurrent = success;
        isLoading = false;
        loadingOverlay.SetActive(false);
        statsPage.SetActive(currentPage == 0);
        achievPage.SetActive(currentPage == 1);
    }
}
