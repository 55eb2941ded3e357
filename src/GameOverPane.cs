/*
 * Shows the end-of-run pane and animates the coins, distance and points counters upward from zero,
 * adding the diamonds counter outside Normal mode; Hide deactivates the pane.
 */
using System;
using UnityEngine;

public class GameOverPane : MonoBehaviour
{
	public TextUpCounter coinsCounter;

	public TextUpCounter diamondsCounter;

	public TextUpCounter distanceCounter;

	public TextUpCounter pointsCounter;

	public GameObject shareButton;

	public GameObject againButton;

	public TextMesh coinCollectedLabel;

	public TextMesh diamondsCollectedLabel;

	public void Show(int coins, int diamonds, int distance, int points)
	{
		base.gameObject.SetActive(true);
		coinCollectedLabel.text = "ZEBRANE GWIAZDKI";
		diamondsCollectedLabel.text = "ZEBRANE DIAMENTY";
		AudioControl.instance.PlayCountUp();
		coinsCounter.Play(0f, coins, 0.6f);
		// Diamonds are counted only outside Normal mode; otherwise the counter object stays hidden
		// and never plays.
		diamondsCounter.gameObject.SetActive(GameInfo.mode != GameInfo.GameMode.Normal);
		if (GameInfo.mode != GameInfo.GameMode.Normal)
		{
			diamondsCounter.Play(0f, diamonds, 0.6f);
		}
		distanceCounter.Play(0f, distance, 0.6f);
		pointsCounter.Play(0f, points, 0.6f);
		GC.Collect();
		// The share button is always hidden here, and the again button appears only in Normal
		// mode.
		shareButton.SetActive(false);
		againButton.SetActive(GameInfo.mode == GameInfo.GameMode.Normal);
	}

	public void Hide()
	{
		base.gameObject.SetActive(false);
	}
}
