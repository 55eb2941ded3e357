/*
 * Keeps one popup at a time, spawned from a prefab chosen by its type and configured from
 * PopupData. Creating a new popup closes and destroys the previous one first. Init uses shareID
 * and url to decide which of the share, invite, action and OK buttons appear, then registers for
 * the back button. Closing by button or back press works only while the prefab's close button is
 * active, and OpenURLAction closes the popup itself when the close button is inactive.
 */
using UnityEngine;

public class Popup : MonoBehaviour, IHardwareBackable
{
	public TextMesh titleDisplay;
	public ShadowedTextMesh messageDisplay;
	
	public GameObject shareButton;
	public GameObject inviteFriendsButton;
	public GameObject actionButton;
	public GameObject closeButton;
	public GameObject okButton;
		
	private PopupData data;
	
	public static Popup instance;
	
	public static void Create(PopupData data)
	{
		if(instance != null)
		{
			// Closes the old popup even when it has no close button, before the reference moves on.
			instance.Close();
		}
		
		string typeString;
		
		// Large, and any type not listed, loads the Large prefab; for example, Sad loads
		// "Prefabs/Popups/PopupSad".
		switch(data.type)
		{
			case PopupData.Type.Happy: typeString = "Happy"; break;
			case PopupData.Type.Sad: typeString = "Sad"; break;
			case PopupData.Type.Small: typeString = "Small"; break;
			case PopupData.Type.Large:
			default: typeString = "Large";  break;
		}
		
		Object resource = Resources.Load("Prefabs/Popups/Popup" + typeString);
		// The popup is spawned under the UI camera at local z 4.
		instance = CreationHelper.SpawnLocal<Popup>(resource, UICam.Get().transform, new Vector3(0f, 0f, 4f));
		
		instance.Init(data);
	}
	
	private void Init(PopupData data)
	{
		titleDisplay.text = data.title.FitIn(18, true);
		messageDisplay.Text = data.message.FitIn(35, true);
		
		this.data = data;
		
		// shareID 0 hides share and invite, and 1 shows invite only. Any other value hides invite.
		// Share keeps its prefab state unless the user has FB and auto-posting on; then share
		// hides and the action button centres at x 0.
		if(data.shareID == 0)
		{
			inviteFriendsButton.SetActive(false);
			shareButton.SetActive(false);
		}
		else if(data.shareID == 1)
		{
			inviteFriendsButton.SetActive(true);
			shareButton.SetActive(false);
		}
		else // assume level reward
		{
			inviteFriendsButton.SetActive(false);
			if(User.HasFB())
			{
				if(User.WantsAutoPost)
				{
					actionButton.transform.SetLocalPositionX(0f);
					shareButton.SetActive(false);
				}
			}
		}
		
		// The action button appears only when a url is given.
		if(string.IsNullOrEmpty(data.url))
		{	
			actionButton.SetActive(false);
		}
		
		// The check allows prefabs without an OK button. OK appears only when there is no url and
		// shareID is 0.
		if(okButton)
		{
			okButton.SetActive(string.IsNullOrEmpty(data.url) && data.shareID == 0);
		}
		
		HardwareBackHandler.Register(this);
	}
	
	void Close()
	{
		HardwareBackHandler.Deregister(this);
		Destroy(gameObject);
	}
	
	private void CloseAction()
	{
		if(closeButton.activeSelf)
		{
			Close();
		}
	}
	
	private void OpenURLAction()
	{
		if(!string.IsNullOrEmpty(data.url))
		{
			Application.OpenURL(data.url);
		}
		
		if(!closeButton.activeSelf)
		{
			Close();
		}
	}
	
	private void ShareAction()
	{
	}
	
	/// <summary>
	/// CloseAction checks the close button again, so a back press does nothing while that button is
	/// inactive.
	/// </summary>
	public void HardwareBackAction()
	{
		if(closeButton.activeSelf)
		{
			CloseAction();
		}
	}
}
