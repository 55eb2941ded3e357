/*
 * Keeps one shared letter material and, for each character displayed, overwrites its properties
 * with those of a per-character material loaded from resources. Init must run before SetFor,
 * because SetFor copies into the material that Init loads.
 */
using UnityEngine;

public static class LetterMaterialManager
{
	private const string letterPath = "Materials/Letters/";

	private static Material letterMaterial;
	private static Texture2D currentTexture;
	
	public static void Init()
	{
		letterMaterial = Resources.Load("Materials/Other/Letter") as Material;
	}
	
	public static void SetFor(char character)
	{
		// Upper-cases through a string so that accented letters map as well; for example 'ą'
		// becomes 'Ą' and selects "A2".
		character = character.ToString().ToUpper()[0];

		string materialName;
		switch(character)
		{
		case 'Ą': materialName = "A2"; break;
		case 'Ć': materialName = "C2"; break;
		case 'Ę': materialName = "E2"; break;
		case 'Ł': materialName = "L2"; break;
		case 'Ń': materialName = "N2"; break;
		case 'Ó': materialName = "O2"; break;
		case 'Ś': materialName = "S2"; break;
		case 'Ź': materialName = "Z2"; break;
		case 'Ż': materialName = "Z3"; break;

		case '?': materialName = "QMARK"; break;
		case '!': materialName = "EXMARK"; break;
		case ':': materialName = "COLON"; break;
		case ';': materialName = "SCOLON"; break;
		case '<': materialName = "TBRAOP"; break;
		case '>': materialName = "TBRACL"; break;
		case '(': materialName = "BRAOP"; break;
		case ')': materialName = "BRACL"; break;

		default:  materialName = character.ToString(); break;
		}

		// Whatever uses the shared material changes together, because its properties are replaced
		// rather than a new material being assigned.
		Material material = Resources.Load(letterPath + materialName) as Material;
		letterMaterial.CopyPropertiesFromMaterial(material);
	}
}
