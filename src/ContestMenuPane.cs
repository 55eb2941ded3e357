/*
 * Swaps the contest menu with the main menu: enabling hides the main menu, reports the ContestMenu
 * location to PopupManager and registers for Back, and disabling reverses all three; Back and the
 * back button both close it.
 */
using UnityEngine;

public class ContestMenuPane : MonoBehaviour, IHardwareBackable
{
	public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);
        
        if (enable)
        {
            UIControl.instance.mainMenu.Toggle(false);
            PopupManager.ChangedLocation(PopupManager.MenuLocation.ContestMenu);
            HardwareBackHandler.Register(this);
        }
        else
        {
            UIControl.instance.mainMenu.Toggle(true);
            PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
            HardwareBackHandler.Deregister(this);
        }
    }

    public void HardwareBackAction()
    {
        Toggle(false);
    }

    void BackAction()
    {
        HardwareBackAction();
    }
}
