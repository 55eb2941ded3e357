using UnityEngine;

// Sets the alpha of a material's main colour and keeps its red, green and blue.
public static class MaterialExtensions
{
	public static void SetAlpha(this Material mat, float alpha) {
		Color c = mat.color;
		c.a = alpha;
		mat.color = c;
	}

	// Works on the renderer's own material, so other renderers sharing it are not changed
	public static void SetMaterialAlpha(this Renderer renderer, float alpha) {
		renderer.material.SetAlpha(alpha);
	}
}
