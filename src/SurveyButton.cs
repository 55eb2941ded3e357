/*
 * Survey button that hides itself at start when SurveyManager says not to show it, and otherwise
 * stays until a survey reward arrives.
 */
using UnityEngine;

public class SurveyButton : MonoBehaviour
{
    void Start()
    {
        if (SurveyManager.ShouldShowButton())
        {
            SurveyManager.RewardReceivedEvent += SurveyRewardReceived;
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnDestroy()
    {
        // Unsubscribing here covers a button destroyed before any reward; removing a handler that
        // was never added does nothing in C#.
        SurveyManager.RewardReceivedEvent -= SurveyRewardReceived;
    }

    void SurveyRewardReceived()
    {
        gameObject.SetActive(false);
        SurveyManager.RewardReceivedEvent -= SurveyRewardReceived;
    }
}
