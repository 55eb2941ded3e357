/*
 * Shows the platinum and gold cap counts. The static Refresh redraws every enabled display at once
 * through a shared static event.
 */
using UnityEngine;
using EventExtensions;

public class SpecialCapDisplay : MonoBehaviour
{
    public TextMesh silverCaps, goldCaps;
    static event EventExtensions.EventDelegate refreshEvent;
    

    void OnEnable()
    {
        // Each enabled instance joins the event and draws its current values right away.
        refreshEvent += RefreshAction;
        
        RefreshAction();
    }

    void OnDisable()
    {
        // Leaving on disable stops hidden displays from being updated.
        refreshEvent -= RefreshAction;
    }

    public static void Refresh()
    {
        refreshEvent.Fire();
    }

    void RefreshAction()
    {
        silverCaps.text = PlayerInfo.PlatinumCaps.ToString();
        goldCaps.text = PlayerInfo.GoldCaps.ToString();
    }
}
