/// <summary>
/// Holds one server-sent popup: its id, style, the menu location where it should appear, title,
/// message, link and share id. The parameterless constructor gives a happy popup for the main menu
/// with empty texts.
/// </summary>
public class PopupData
{
	public enum Type
	{
		Large,
		Small,
		Happy,
		Sad
	}

	public int popupID;
	public Type type;
	public PopupManager.MenuLocation location;
	public string title;
	public string message;
	public string url;
	public int shareID;

	public PopupData()
	{
		popupID = 0;
		type = Type.Happy;
		location = PopupManager.MenuLocation.Main;
		title =   string.Empty;
		message = string.Empty;
		url =     string.Empty;
		shareID = 0;
	}

	public PopupData(int popupID, Type type, PopupManager.MenuLocation location, string title, string message, string url, int shareID)
	{
		this.popupID = popupID;
		this.type = type;
		this.location = location;
		this.title = title;
		this.message = message;
		this.url = url;
		this.shareID = shareID;
	}
}
