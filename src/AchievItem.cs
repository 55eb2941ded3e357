/*
 * Fills an achievement row with its name, description and medal each time it is enabled, and
 * shares the achievement through Facebook. When the user has no Facebook link yet, sharing waits
 * for the login event on User before it sends.
 */
using UnityEngine;

public class AchievItem : MonoBehaviour
{
    public ShadowedTextMesh achievNameDisplay;
    public ShadowedTextMesh achievDescDisplay;
    public Achievements.Type achievType;
    public int achievTier;
    public int shareID;
    public GameObject shareButton;
    public GameObject medal;

    void OnEnable()
    {
        Refresh();
    }

    void Refresh()
    {
        achievNameDisplay.Text = Achievements.GetName(achievType, achievTier);
        // The description is looked up with a tier one lower than the name and medal use, then
        // wrapped by FitIn with 25.
        achievDescDisplay.Text = Achievements.GetDescription(achievType, achievTier - 1).FitIn(25);

        bool unlocked = Achievements.IsUnlocked(achievType, achievTier);
        medal.SetActive(unlocked);
        shareButton.SetActive(false);
    }

    void ShareAction()
    {
        if (User.HasFB())
        {
            FBShareSender.Share(shareID, -1);
        }
        else if (Device.IsConnected())
        {
            UIControl.instance.ShowAcceptEULAPopup();
            // Removing before adding keeps a repeated tap from subscribing the handler twice.
            User.LoggedIntoFB -= UserAddedFB;
            User.LoggedIntoFB += UserAddedFB;
        }
        else
            ErrorOverlay.Show("POTRZEBNE JEST POŁĄCZENIE Z INTERNETEM");
    }

    void UserAddedFB()
    {
        // A login event without a linked account leaves the handler subscribed for the next one.
        if (User.HasFB())
        {
            FBShareSender.Share(shareID, -1);
            User.LoggedIntoFB -= UserAddedFB;
        }
    }

    void OnDestroy()
    {
        // The event belongs to the User type, so it would otherwise keep calling into a destroyed
        // item.
        User.LoggedIntoFB -= UserAddedFB;
    }
}
