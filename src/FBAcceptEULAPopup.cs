/*
 * Shows or hides the popup and keeps Back registration in step; Back does nothing while it is
 * open.
 */
using UnityEngine;

public class FBAcceptEULAPopup : MonoBehaviour, IHardwareBackable
{
	public void Toggle(bool enable)
    {
        gameObject.SetActive(enable);
        if (enable)
            HardwareBackHandler.Register(this);
        else
            HardwareBackHandler.Deregister(this);
    }

    public void HardwareBackAction()
    {
    }
}
