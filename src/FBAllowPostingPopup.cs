/*
 * Shows or hides the popup and registers for Back while it is visible; both the close button and
 * Back hide it through Toggle(false).
 */
using UnityEngine;

public class FBAllowPostingPopup : MonoBehaviour, IHardwareBackable
{
	public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);
        if (enable)
            HardwareBackHandler.Register(this);
        else
            HardwareBackHandler.Deregister(this);
    }

    void CloseAction()
    {
        Toggle(false);
    }

    public void HardwareBackAction()
    {
        Toggle(false);
    }
}
