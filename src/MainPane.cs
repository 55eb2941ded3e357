/*
 * Records whether this main menu pane is on top each time it is toggled. When the application
 * resumes from pause and the pane is still on top and active, it reports the Main location to
 * PopupManager.
 */
using UnityEngine;

public class MainPane : MonoBehaviour
{
	public GameObject fbConnectButton;
	public bool isTopPane;
	
	public ShadowedTextMesh diamondsLabel;
	
	void Awake()
	{
	}
	
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
		
		isTopPane = enable;
	}
	
	void OnApplicationPause(bool paused)
	{
		if(!paused && isTopPane && gameObject.activeSelf)
		{
			PopupManager.ChangedLocation(PopupManager.MenuLocation.Main);
		}
	}
}
