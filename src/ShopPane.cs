/*
 * Two-page shop screen that switches between the powerup pane (page 0) and the item-set pane (page
 * 1), with buttonFlipper mirroring the chosen tab. Opening registers it for the hardware back
 * button. Closing, by toggle or back button, ends the purchase session, saves stats and returns to
 * page 0 for the next opening.
 */
using UnityEngine;

public class ShopPane : MonoBehaviour, IHardwareBackable
{
    public PowerupPane powerupPane;
    public ItemSetPane itemSetPane;
    public ButtonFlipper buttonFlipper;
    int currentPage;
    
    void Start()
    {
        // itemSetPane is initialised before it is first toggled.
        itemSetPane.Init();

        powerupPane.Toggle(true);
        itemSetPane.Toggle(false);
    }

    public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);

        if (enable)
        {
            HardwareBackHandler.Register(this);
        }
        else
        {
            // Purchases are closed out and stats saved before the reset, so leaving the shop
            // stores what was bought.
            ShopHistory.PurchasingFinished();
            Stats.Save();
            
            currentPage = 0;
            // The flipper is reset together with currentPage so the tab graphic and the page match
            // when the shop is opened again.
            buttonFlipper.Reset();
            
            itemSetPane.Toggle(false);
            powerupPane.Toggle(true);
            HardwareBackHandler.Deregister(this);
        }
    }

    void SwitchPaneToCurrent()
    {
        if (currentPage == 0)
        {
            powerupPane.Toggle(true);
            itemSetPane.Toggle(false);
        }
        else
        {
            powerupPane.Toggle(false);
            itemSetPane.Toggle(true);
        }
    }
    
    void SwitchToFirstPageAction()
    {
        if (currentPage != 0)
        {
            // Flip is called only when the page really changes, so the flipper flips once per
            // switch and stays matched to currentPage.
            buttonFlipper.Flip();
            currentPage = 0;
            SwitchPaneToCurrent();
        }
    }

    void SwitchToSecondPageAction()
    {
        if (currentPage != 1)
        {
            buttonFlipper.Flip();
            currentPage = 1;
            SwitchPaneToCurrent();
        }
    }

    public void HardwareBackAction()
    {
        Toggle(false);
    }
}
