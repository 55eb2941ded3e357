/*
 * Hides this button while a Facebook login exists or occurs, and reactivates it whenever a reset
 * completes.
 */
using UnityEngine;

public class ConnectFBButton : MonoBehaviour
{
	private void Start()
	{
		if (User.HasFB())
		{
			Deactivate();
		}
		User.LoggedIntoFB += Deactivate;
		Global.ResetCompletedEvent += Reset;
	}

	private void OnDestroy()
	{
		// Unsubscribe so these events stop calling into this destroyed object.
		User.LoggedIntoFB -= Deactivate;
		Global.ResetCompletedEvent -= Reset;
	}

	private void Deactivate()
	{
		base.gameObject.SetActive(false);
	}

	private void Reset()
	{
		base.gameObject.SetActive(true);
	}
}
