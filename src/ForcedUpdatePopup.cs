/*
 * Shows the popup only while the game-data server reports a pending update: Init applies the
 * current answer if data is ready and then follows every later server response, and the button
 * opens the store page.
 */
using UnityEngine;

public class ForcedUpdatePopup : MonoBehaviour
{
	public void Init()
    {	
        if (GameDataGetter.instance.IsReady())
            gameObject.SetActive(GameDataGetter.instance.IsUpdatePending());
        GameDataGetter.ServerRespondedEvent += ServerResponded;
    }

    void OnDestroy()
    {
        GameDataGetter.ServerRespondedEvent -= ServerResponded;
    }

    void ServerResponded()
    {
        gameObject.SetActive(GameDataGetter.instance.IsUpdatePending());
    }

    void UpdateAction()
    {
        Application.OpenURL("market://details?id=com.example.runnergame");
    }
}
