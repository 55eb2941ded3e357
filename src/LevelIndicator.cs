/*
 * Shows the player's level number and progress bar, reading PlayerInfo again on every enable and
 * on each ExperienceGained call. Init must be called before the first enable, so that the bar
 * already has its scale and material.
 */
using UnityEngine;

public class LevelIndicator : MonoBehaviour
{
	public LevelBar levelBar;
	public ShadowedTextMesh levelDisplay;
	
	private int level;
	
	public void Init()
	{
		levelBar.Init();
	}
	
	void OnEnable()
	{
		level = PlayerInfo.Level;
		
		levelDisplay.Text = level.ToString();
		levelBar.SetLevelProgress(PlayerInfo.LevelProgress);
	}
	
	public void Toggle(bool enable)
	{
		gameObject.SetActive(enable);
	}
	
	public void ExperienceGained()
	{
		// The text is rewritten only when the level changes, but the bar is updated every time.
		if(level != PlayerInfo.Level)
		{
			level = PlayerInfo.Level;
			
			levelDisplay.Text = level.ToString();
		}
		
		levelBar.SetLevelProgress(PlayerInfo.LevelProgress);
	}
}
