/*
 * Loads the two town sign materials from resources into public static fields; Init must run before
 * they are read.
 */
using UnityEngine;

public static class SignMaterialManager
{
	public static Material first;
	public static Material second;
	
	private const string signMaterialPath = "Materials/Town/Signs/";
	
	public static void Init()
	{
		first = Resources.Load(signMaterialPath + "TownSignsA") as Material;
		second = Resources.Load(signMaterialPath + "TownSignsB") as Material;
	}
}
