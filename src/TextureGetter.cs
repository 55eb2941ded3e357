/*
 * Downloads an image from a URL into an existing Texture2D in place, so everything already using
 * that texture shows the new image. GetTexture sets url and texture before Unity calls Start,
 * which launches Get. Get destroys the host object one frame after the download ends, whether it
 * succeeded or failed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class TextureGetter : MonoBehaviour
{
	private Texture2D textureToReplace;

	private string url;

	public static void GetTexture(string url, Texture2D texture)
	{
		GameObject getterObject = new GameObject("TextureGetter");
		getterObject.transform.parent = PersistentAnchor.Get();
		TextureGetter textureGetter = getterObject.AddComponent<TextureGetter>();
		textureGetter.url = url;
		textureGetter.textureToReplace = texture;
	}

	private void Start()
	{
		this.StartCoroutine(this.Get);
	}

	private IEnumerator Get()
	{
		WWW www = new WWW(this.url);
		yield return www;
		if (www.error == null && www.texture != null)
		{
			www.LoadImageIntoTexture(this.textureToReplace);
			// Passing true regenerates the mipmaps as the new pixels are uploaded.
			this.textureToReplace.Apply(true);
		}
		else
		{
			StringBuilder stringBuilder = new StringBuilder();
			stringBuilder.Append("[TextureGetter] headers: ");
			foreach (KeyValuePair<string, string> header in www.responseHeaders)
			{
				stringBuilder.Append("[").Append(header.Key).Append("=>").Append(header.Value).Append("]");
			}
		}
		yield return null;
		UnityEngine.Object.Destroy(base.gameObject);
		yield break;
	}
}
