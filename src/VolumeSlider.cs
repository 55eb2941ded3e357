/*
 * Slides music or sound volume, chosen by isMusic. The component sits on the indicator, which
 * moves along local x between startX and endX. The bar's width and texture tiling shrink in
 * proportion to the volume. Awake reads the stored volume, Start places the indicator, and each
 * drag maps the pointer's world x to a volume and writes it to Options.
 */
using UnityEngine;

public class VolumeSlider : Touchable
{
	public bool isMusic;
	
	public float startX;
	public float endX;
	private float length;
	
	public Transform bar;
	private Material barMaterial;
	private Vector3 initialBarScale;
	
	private float currentVolume;
	
	private Vector2 textureTiling;
	
	private Transform indicator;
	
	private Camera uiCam;
	
	void Awake()
	{
		indicator = transform;
		
		length = endX - startX;
		
		// The stored volume is read once here; later changes come only from dragging.
		currentVolume = isMusic ? Options.MusicVolume : Options.SoundVolume;
		
		initialBarScale = bar.localScale;
		barMaterial = bar.GetComponent<Renderer>().material;
		textureTiling = barMaterial.mainTextureScale;
	}
	
	void Start()
	{
		uiCam = UICam.Get();
		
		SetIndicatorForCurrentVolume();
	}
	
	/// <summary>
	/// For example, volume 0.5 with startX -1 and endX 1 puts the indicator at local x 0, sets
	/// tiling x to 0.5 and halves the bar's original x scale.
	/// </summary>
	private void SetIndicatorForCurrentVolume()
	{
		// position
		indicator.SetLocalPositionX(currentVolume * length + startX);
		
		// bar
		textureTiling.x = currentVolume;
		
		barMaterial.mainTextureScale = textureTiling;
		
		bar.localScale = new Vector3(initialBarScale.x * currentVolume, initialBarScale.y, initialBarScale.z);
	}
	
	private void ChangeVolume(float vol)
	{
		currentVolume = vol;
		
		if(isMusic)
		{
			Options.MusicVolume = currentVolume;
		}
		else
		{
			Options.SoundVolume = currentVolume;
		}
	}
	
	public override void OnTouchDrag()
	{
		Vector3 pos = uiCam.ScreenToWorldPoint(Input.mousePosition);
		
		// Pointer world x from -0.3 to 0.3 maps to 0 to 1, clamped outside that range. For
		// example, x 0 gives 0.5 and x 0.15 gives 0.75. This range does not depend on startX or
		// endX.
		currentVolume = Mathf.Clamp01((pos.x + 0.3f) / 0.6f);
		
		SetIndicatorForCurrentVolume();
		
		ChangeVolume(currentVolume);
	}
	
	public override void OnTouchUp()
	{
	}
}
