/*
 * Loads a fixed set of font materials from Resources into static fields that font prefabs read
 * through this class. Init must run before any field is used, and until then every field is null.
 */
using UnityEngine;

/// <summary>
/// Manages global access to materials needed by imported font prefabs
/// </summary>
public static class FontMaterialManager {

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

		// Resources.Load returns null for a missing asset, and the "as" cast gives null for an
		// asset of another type. Either way a wrong path leaves that field null without an error.
		FontMaterialManager.red = Resources.Load(fontMaterialPath + "RedFont") as Material;
		FontMaterialManager.green = Resources.Load(fontMaterialPath + "GreenFont") as Material;
		FontMaterialManager.white = Resources.Load(fontMaterialPath + "WhiteFont") as Material;
		FontMaterialManager.blue = Resources.Load(fontMaterialPath + "NavyBlueFont") as Material;
		FontMaterialManager.minigameText = Resources.Load(fontMaterialPath + "MinigameTextFont") as Material;
		FontMaterialManager.alwaysFrontWhite = Resources.Load(fontMaterialPath + "WhiteFontFRONT") as Material;
		FontMaterialManager.alwaysFrontGreen = Resources.Load(fontMaterialPath + "GreenFontFRONT") as Material;
		FontMaterialManager.sloganBlack = Resources.Load(fontMaterialPath + "SloganFontBlack") as Material;
		FontMaterialManager.sloganRed = Resources.Load(fontMaterialPath + "SloganFontRed") as Material;
		FontMaterialManager.sloganGreen = Resources.Load(fontMaterialPath + "SloganFontGreen") as Material;

	}

}
