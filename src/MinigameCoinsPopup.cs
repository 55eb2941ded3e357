/*
 * Plays a "+N" coins popup. Each play resets scale and alpha, then grows the popup by 1.5 over 0.5
 * s while a 0.1 s fade starts after 1.5 s. The popup deactivates at 1.7 s. Awake hides it at
 * start.
 */
using UnityEngine;
using System.Collections;

public class MinigameCoinsPopup : MonoBehaviour
{
	public TextMesh display;
	private Vector3 initialScale;
	
	public Renderer displayRenderer;
	public Renderer underlayRenderer;
	
	/// <summary>
	/// These tween tables are built once per component and reused for every Play.
	/// </summary>
	private Hashtable fadeoutParams = iTween.Hash("amount", 0f, "time", 0.1f, "delay", 1.5f);
	private Hashtable scaleParams = iTween.Hash("amount", 1.5f * Vector3.one, "time", 0.5f);

	void Awake()
	{
		initialScale = transform.localScale;
		gameObject.SetActive(false);
	}
	
	public void Play(int coins)
	{
		display.text = "+" + coins;
		
		GameObject obj = gameObject;
		obj.SetActive(true);
		// Scale and alpha are restored first, because a previous play's ScaleBy and FadeTo changed
		// them.
		transform.localScale = initialScale;
		displayRenderer.SetMaterialAlpha(1f);
		underlayRenderer.SetMaterialAlpha(1f);
		
		iTween.FadeTo(obj, fadeoutParams);
		iTween.ScaleBy(obj, scaleParams);
		
		this.Reinvoke(FinishedPlaying, 1.7f);
	}

	public void FinishedPlaying()
	{
		iTween.Stop(gameObject);
		gameObject.SetActive(false);
	}
}
