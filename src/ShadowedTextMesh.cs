using UnityEngine;

// A text with a shadow: two TextMeshes that always show the same text, the shadow drawn
// slightly offset behind the main one.
public class ShadowedTextMesh : MonoBehaviour {
	
	// Where the shadow sits relative to the main text when it has to be created.
	private static readonly Vector3 shadowOffset = new Vector3(0.02f, -0.02f, 0.01f);
	
	public TextMesh textMesh;
	public TextMesh shadowMesh;
	
	void Awake() {
		FindMeshes();
	}
	
	public string Text {
		get {
			FindMeshes();
			return textMesh.text;
		}
		set {
			FindMeshes();
			textMesh.text = value;
			shadowMesh.text = value;
		}
	}
	
	// Swaps the colours of the text and its shadow; flipping twice gives the start back.
	public void Flip() {
		FindMeshes();
		Color color = textMesh.color;
		textMesh.color = shadowMesh.color;
		shadowMesh.color = color;
	}
	
	public void SetAnchor(TextAnchor anchor) {
		FindMeshes();
		textMesh.anchor = anchor;
		shadowMesh.anchor = anchor;
	}
	
	// World bounds of the main text, as a plain box without font metrics: every character is
	// characterSize wide and every line characterSize high, scaled by the transform, placed at the
	// transform's position according to the anchor (rotation ignored).
	public Bounds GetBounds() {
		FindMeshes();
		
		string[] lines = textMesh.text.Split('\n');
		int longest = 0;
		foreach (string line in lines) {
			if (line.Length > longest) {
				longest = line.Length;
			}
		}
		
		Transform tr = textMesh.transform;
		Vector3 scale = tr.lossyScale;
		float width = longest * textMesh.characterSize * scale.x;
		float height = lines.Length * textMesh.characterSize * scale.y;
		
		Vector3 center = tr.position;
		switch (textMesh.anchor) {
			case TextAnchor.UpperLeft:
			case TextAnchor.MiddleLeft:
			case TextAnchor.LowerLeft:
				center.x += width / 2f;
				break;
			case TextAnchor.UpperRight:
			case TextAnchor.MiddleRight:
			case TextAnchor.LowerRight:
				center.x -= width / 2f;
				break;
		}
		switch (textMesh.anchor) {
			case TextAnchor.UpperLeft:
			case TextAnchor.UpperCenter:
			case TextAnchor.UpperRight:
				center.y -= height / 2f;
				break;
			case TextAnchor.LowerLeft:
			case TextAnchor.LowerCenter:
			case TextAnchor.LowerRight:
				center.y += height / 2f;
				break;
		}
		
		return new Bounds(center, new Vector3(width, height, 0f));
	}
	
	// The meshes come from the scene, else they are made here. Panes may set the text before
	// this object has woken, so every member calls this first.
	private void FindMeshes() {
		if (textMesh == null) {
			textMesh = gameObject.AddComponent<TextMesh>();
		}
		if (shadowMesh == null) {
			GameObject shadow = new GameObject("Shadow");
			shadow.transform.SetParent(textMesh.transform, false);
			shadow.transform.localPosition = shadowOffset;
			shadowMesh = shadow.AddComponent<TextMesh>();
			shadowMesh.color = Color.black;
			shadowMesh.anchor = textMesh.anchor;
			shadowMesh.characterSize = textMesh.characterSize;
			shadowMesh.text = textMesh.text;
		}
	}
}
