/*
 * Fills the pause screen with the run's coins, diamonds, distance and computed points, then shows
 * it. The game mode picks what appears: Normal mode shows the normal buttons and hides the
 * diamonds row. Any other mode shows the minigame buttons and the diamonds row.
 */
using UnityEngine;

public class PausePane : MonoBehaviour
{
	public TextMesh coinsDisplay;
	public TextMesh diamondsDisplay;
	public TextMesh distanceDisplay;
	public TextMesh pointsDisplay;
	
	public GameObject diamondsDisplayParent;
	
	public GameObject normalModeButtons;
	public GameObject minigameModeButtons;
	
	public TextMesh coinCollectedLabel;
	public TextMesh diamondsCollectedLabel;
	
	public void Show(int coins, int diamonds, int distance, bool doublePoints)
	{
		coinCollectedLabel.text = "ZEBRANE GWIAZDKI";
		diamondsCollectedLabel.text = "ZEBRANE DIAMENTY";
		
		// "n0" formats with group separators and no decimals, using Helper.numberFormatter as the
		// format provider.
		coinsDisplay.text = coins.ToString("n0", Helper.numberFormatter);
		diamondsDisplay.text = diamonds.ToString("n0", Helper.numberFormatter);
		distanceDisplay.text = (distance.ToString("n0", Helper.numberFormatter) + "m");

		int points = GameHelper.CalcPoints(coins, distance, doublePoints);
		pointsDisplay.text = points.ToString("n0", Helper.numberFormatter);
		
		// A full garbage collection runs here, before the pane becomes active.
		System.GC.Collect();
		
		gameObject.SetActive(true);
		
		diamondsDisplayParent.SetActive(GameInfo.mode != GameInfo.GameMode.Normal);
		
		normalModeButtons.SetActive(GameInfo.mode == GameInfo.GameMode.Normal);
		minigameModeButtons.SetActive(GameInfo.mode != GameInfo.GameMode.Normal);
	}
	
	public void Hide()
	{
		gameObject.SetActive(false);
	}
	
	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}
}
