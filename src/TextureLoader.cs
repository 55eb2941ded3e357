/*
 * The first Create call makes a single persistent TextureLoader, which loads every asset under two
 * Resources folders and keeps references to them. On destruction each asset is unloaded with
 * Resources.UnloadAsset.
 */
using UnityEngine;
using System.Collections.Generic;

// Loads and keeps all necessary textures
public class TextureLoader : MonoBehaviour
{
	static TextureLoader instance;
	
	List<Object> textures = new List<Object>();
	
	public static void Create()
	{
		if(instance == null)
		{
			instance = CreationHelper.SpawnScriptInstance<TextureLoader>(PersistentAnchor.Get());
			instance.Init();
		}
	}
	
	// Loads textures
	void Init()
	{
		textures.AddRange(Resources.LoadAll ("Textures/Letters"));
		textures.AddRange(Resources.LoadAll ("Textures/Other"));
	}
	
	// Unloads textures on destruction
	void OnDestroy()
	{
		foreach(Object t in textures)
		{
			Resources.UnloadAsset(t);
		}
		
		textures = null;
	}
}
