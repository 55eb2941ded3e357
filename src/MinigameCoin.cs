using UnityEngine;

public class MinigameCoin : Coin
{
	private void OnEnable()
	{
		// Enabling and disabling report visibility to the controller in pairs, so each OnEnable
		// must be matched by an OnDisable.
		GameController.instance.MinigameCoinBecameVisible();
	}

	private void OnDisable()
	{
		GameController.instance.MinigameCoinBecameInvisible();
	}
}
