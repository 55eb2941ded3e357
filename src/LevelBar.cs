/*
 * Scales a bar vertically, together with its texture tiling, by a progress fraction, and can tint
 * it through a three-colour gradient. Init must run before SetLevelProgress, because it captures
 * the original scale and the material.
 */
using UnityEngine;

public class LevelBar : MonoBehaviour
{
	private Vector3 initialScale;
	private Vector3 currentScale;
	
	private Material barMat;
	private Vector2 barMatScale;
	
	private bool colored;
	public Color colorFrom;
	public Color colorThrough;
	public Color colorTo;
	
	public void Init(bool colored = false)
	{
		this.colored = colored;
		
		initialScale = transform.localScale;
		currentScale = initialScale;
		
		// Renderer.material returns an instance owned by this renderer, so the tint and tiling
		// changes stay on this bar.
		barMat = GetComponent<Renderer>().material;
		barMatScale = barMat.mainTextureScale;
		
		SetLevelProgress(0.5f);
	}
	
	public void SetLevelProgress(float progress)
	{
		currentScale.y = initialScale.y * progress;
		transform.localScale = currentScale;
		
		barMatScale.y = progress;
		barMat.mainTextureScale = barMatScale;
		
		if(colored)
		{
			// Progress 0 gives colorTo, 0.5 gives colorThrough and 1 gives colorFrom. For example,
			// 0.75 lerps halfway from colorThrough to colorFrom.
			barMat.color = progress > 0.5f ? Color.Lerp(colorThrough, colorFrom, 2f*progress - 1f) : Color.Lerp(colorTo, colorThrough, 2f*progress);
		}
	}
}
