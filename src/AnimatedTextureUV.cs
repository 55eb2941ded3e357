using UnityEngine;

// Plays a sprite sheet once: the renderer's texture offset steps through the sheet's frames,
// left to right and top to bottom, then the renderer is hidden.
public class AnimatedTextureUV : MonoBehaviour {
	
	public int columns = 1;
	public int rows = 1;
	public float framesPerSecond = 30f;
	
	private Renderer rend;
	private Material mat;
	private float time;
	
	void Awake() {
		rend = GetComponent<Renderer>();
		mat = rend.material;
		// One frame fills the renderer.
		mat.mainTextureScale = new Vector2(1f / columns, 1f / rows);
		// Update runs only while playing.
		enabled = false;
	}
	
	public void Play() {
		time = 0f;
		rend.enabled = true;
		ShowFrame(0);
		enabled = true;
	}
	
	void Update() {
		time += Time.deltaTime;
		int frame = Mathf.FloorToInt(time * framesPerSecond);
		if (frame < columns * rows) {
			ShowFrame(frame);
		}
		else {
			enabled = false;
			rend.enabled = false;
		}
	}
	
	// Texture v runs upwards, so the first row is the top one.
	private void ShowFrame(int frame) {
		int column = frame % columns;
		int row = frame / columns;
		mat.mainTextureOffset = new Vector2((float)column / columns, 1f - (float)(row + 1) / rows);
	}
}
