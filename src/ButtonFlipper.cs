/*
 * Flips two labels and toggles an underlay texture between two choices, and the flip flag lets
 * Reset undo this with one more Flip.
 */
using UnityEngine;

public class ButtonFlipper : MonoBehaviour {
	
	public ShadowedTextMesh firstLabel;
	public ShadowedTextMesh secondLabel;
	
	public Texture firstTex;
	public Texture secondTex;
	
	public Renderer underlayRend;
	
	private bool isFlipped = false;
	
	public void Flip() 
	{
		firstLabel.Flip();
		secondLabel.Flip();

		if (underlayRend.sharedMaterial.mainTexture == firstTex) {
			// The change goes to the shared material, so every renderer using that material
			// changes too.
			underlayRend.sharedMaterial.mainTexture = secondTex;
		}
		else {
			underlayRend.sharedMaterial.mainTexture = firstTex;
		}

		isFlipped = !isFlipped;
	}
	
	public void Reset() 
	{
		if (isFlipped) {
			Flip();
		}
	}
}
