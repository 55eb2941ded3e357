using UnityEngine;

/// <summary>
/// Manages global access to materials needed by imported font prefabs
/// </summary>
public static class FontMaterialManager {

	/// <summary>
	/// All null until Init runs; a path with no matching resource also leaves its field null.
	/// </summary>
	public static Material red, green, blue,
	white,
	minigameText,
	alwaysFrontWhite,
	alwaysFrontGreen,
	sloganBlack,
	sloganGreen,
	sloganRed;

	private const string fontMaterialPath = "Materials/FontMaterials/";
	private const string sloganFontMaterialPath = "Materials/FontMaterials/_Myriad/";

	public static void Init() {

		// Paths are relative to a Resources folder, so these assets must live under one to be
		// found.
		FontMaterialManager.red = Resources.Load("Materials/FontMaterials/RedFont") as Material;
		FontMaterialManager.green = Resources.Load("Materials/FontMaterials/GreenFont") as Material;
		FontMaterialManager.white = Resources.Load("Materials/FontMaterials/WhiteFont") as Material;
		FontMaterialManager.blue = Resources.Load("Materials/FontMaterials/NavyBlueFont") as Material;
		FontMaterialManager.minigameText = Resources.Load("Materials/FontMaterials/MinigameTextFont") as Material;
		FontMaterialManager.alwaysFrontWhite = Resources.Load("Materials/FontMaterials/WhiteFontFRONT") as Material;
		FontMaterialManager.alwaysFrontGreen = Resources.Load("Materials/FontMaterials/GreenFontFRONT") as Material;
		FontMaterialManager.sloganBlack = Resources.Load("Materials/FontMaterials/SloganFontBlack") as Material;
		FontMaterialManager.sloganRed = Resources.Load("Materials/FontMaterials/SloganFontRed") as Material;
		FontMaterialManager.sloganGreen = Resources.Load("Materials/FontMaterials/SloganFontGreen") as Material;

	}

}
