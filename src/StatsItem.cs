/*
 * Shows one statistic, chosen by currentType, and formats it by kind: the all-players distance as
 * a distance, run times as time strings, finger travel in metres or centimetres, and anything else
 * as a grouped number. Sharing posts the same value through FBShareSender. Without a Facebook link
 * it shows the EULA popup and waits on NickRegistration's success or failure event.
 */
using UnityEngine;

public class StatsItem : MonoBehaviour
{
    public ShadowedTextMesh statsDisplay;
    public Stats.Stat currentType;
    
    

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        // TotalPlayersDistance is read from its own Stats field rather than GetStatValue, both
        // here and in Share.
        if (currentType == Stats.Stat.TotalPlayersDistance)
        {
            statsDisplay.Text = Helper.FormatStringAsDistance(Stats.TotalDistanceByAllPlayers);
            return;
        }

        long value = Stats.GetStatValue(currentType);
        if (currentType == Stats.Stat.RecordRunTime || currentType == Stats.Stat.OverallRunTime)
        {
            statsDisplay.Text = Helper.SecondsToTimeString(value);
        }
        else if (currentType == Stats.Stat.FingerDistanceTravelled)
        {
            // Integer division drops the remainder, so 250 shows "2m", while exactly 100 still
            // shows "100cm".
            if (value > 100)
                statsDisplay.Text = value / 100 + "m";
            else
                statsDisplay.Text = value + "cm";
        }
        else
        {
            statsDisplay.Text = value.ToString("n0", Helper.numberFormatter);
        }
    }

    void Share()
    {
        if (currentType != Stats.Stat.TotalPlayersDistance)
            FBShareSender.Share((int) currentType, Stats.GetStatValue(currentType));
        else
            FBShareSender.Share((int) currentType, Stats.TotalDistanceByAllPlayers);
    }
    
    void ShareAction()
    {
        if (User.HasFB())
        {
            Share();
        }
        else if (Device.IsConnected())
        {
            // Removing first keeps repeated taps from adding the handlers twice.
            NickRegistration.SuccessEvent -= UserAddedFB;
            NickRegistration.FailEvent -= UserFailedFB;
            
            
            NickRegistration.SuccessEvent += UserAddedFB;
            NickRegistration.FailEvent += UserFailedFB;
            
            UIControl.instance.ShowAcceptEULAPopup();
        }
        else
            ErrorOverlay.Show("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
    }

    void UserAddedFB()
    {
        // A success without a linked account keeps both handlers for a later attempt.
        if (User.HasFB())
        {
            Share();
            NickRegistration.SuccessEvent -= UserAddedFB;
            NickRegistration.FailEvent -= UserFailedFB;
        }
    }

    void UserFailedFB(string reason)
    {
        // A failure drops both handlers, so the next tap starts over.
        NickRegistration.SuccessEvent -= UserAddedFB;
        NickRegistration.FailEvent -= UserFailedFB;
    }

    void OnDestroy()
    {
        NickRegistration.SuccessEvent -= UserAddedFB;
        NickRegistration.FailEvent -= UserFailedFB;
    }
}
