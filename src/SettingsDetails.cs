/*
 * Lets the player pick low, medium or high quality. Each button action stores the choice and
 * restarts the ChangeQuality coroutine. That coroutine shows a loading overlay, waits two frames,
 * applies the quality, waits one more frame, highlights the chosen underlay and hides the overlay.
 * On enable, the current QualityManager level goes through the same path, so it is applied again
 * as well as highlighted.
 */
using UnityEngine;
using System.Collections;

public class SettingsDetails : MonoBehaviour
{
	public Material activeMat;
	public Material inactiveMat;
	
	public Renderer lowUnderlay;
	public Renderer medUnderlay;
	public Renderer hiUnderlay;
	
	public ShadowedTextMesh low;
	public ShadowedTextMesh med;
	public ShadowedTextMesh hi;
	
	private QualityManager.Level selectedQuality;
	
	public GameObject loadingOverlay;
	
	void OnEnable()
	{
		RefreshQuality();
	}
	
	public void RefreshQuality()
	{
		// A level outside these three cases starts nothing.
		switch(QualityManager.currentLevel)
		{
			case QualityManager.Level.Low: LowAction(); break;
			case QualityManager.Level.Med: MedAction(); break;
			case QualityManager.Level.High: HighAction(); break;
		}
	}
	
	public void SetForQuality(QualityManager.Level qualityLevel)
	{
		switch(qualityLevel)
		{
			case QualityManager.Level.Low:
				lowUnderlay.material = activeMat;
				medUnderlay.material = inactiveMat;
				hiUnderlay.material = inactiveMat;
				break;
				
			case QualityManager.Level.Med:
				lowUnderlay.material = inactiveMat;
				medUnderlay.material = activeMat;
				hiUnderlay.material = inactiveMat;
				break;
			
			case QualityManager.Level.High:
				lowUnderlay.material = inactiveMat;
				medUnderlay.material = inactiveMat;
				hiUnderlay.material = activeMat;
				break;
		}
	}
	
	private void LowAction()
	{
		selectedQuality = QualityManager.Level.Low;
		
		this.RestartCoroutine(ChangeQuality);
	}
	
	private void MedAction()
	{
		selectedQuality = QualityManager.Level.Med;
		
		this.RestartCoroutine(ChangeQuality);
	}
	
	private void HighAction()
	{
		selectedQuality = QualityManager.Level.High;
		
		this.RestartCoroutine(ChangeQuality);
	}
	
	private IEnumerator ChangeQuality()
	{
		loadingOverlay.SetActive(true);
		
		// The overlay is active for two frames before the quality switch, giving it a chance to be
		// drawn first.
		yield return null;
		yield return null;
		
		// selectedQuality is read here, after the waits, so a button press during those frames
		// changes which level is applied.
		QualityManager.SetQuality(selectedQuality);
		
		yield return null;
		
		SetForQuality(selectedQuality);
		
		loadingOverlay.SetActive(false);
	}
}
