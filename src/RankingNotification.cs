/*
 * Shows a ranking notice, activating itself first and fitting the title and the message with FitIn
 * to 20 and 30 characters.
 */
using UnityEngine;

public class RankingNotification : MonoBehaviour
{
	public TextMesh titleDisplay;
	public TextMesh messageDisplay;

	public void Set(string title, string message, string url)
	{
		Toggle(true);

		titleDisplay.text = title.FitIn(20, false);
		messageDisplay.text = message.FitIn(30, false);
	}
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}
}
