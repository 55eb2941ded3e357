/*
 * Shows its game object and starts the sprite animation when Play is called.
 */
using UnityEngine;

public class PowerLevelupEffect : MonoBehaviour
{
	public AnimatedTextureUV spriteAnim;

	public void Play()
	{
		base.gameObject.SetActive(true);
		spriteAnim.Play();
	}
}
