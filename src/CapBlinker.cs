/*
 * Flashes the body and leg materials by swapping in a blink shader and flipping their alpha
 * between 0.2 and 1 every 0.1 seconds, hiding any head item while faded. BlinkFor stops it after a
 * set time and Stop ends it at once, restoring the remembered shader, white colour and head item.
 */
using UnityEngine;

public class CapBlinker : MonoBehaviour
{
	public Renderer bodyRenderer;
	public Shader blinkShader;
	private Shader oldShader;

	public Material legMat;
	public Material mainMat;

	private bool isBlinked;

	private GameObject headItem;

	private void Awake()
	{
		enabled = false;
	}

	public void SetHeadItem(GameObject newHeadItem)
	{
		headItem = newHeadItem;
	}

	public void BlinkFor(float duration)
	{
		StartBlinking();
		this.Invoke(StopBlinking, duration);
	}

	public void Stop()
	{
		// Clears every pending invoke on this component, including a scheduled StopBlinking.
		CancelInvoke();
		StopBlinking();
	}

	private void StartBlinkingAfter(float delay = 0)
	{
		if (Mathf.Approximately(delay, 0))
		{
			StartBlinking();
		}
		else
		{
			this.Reinvoke(StartBlinking, delay);
		}
	}

	public void StartBlinking()
	{
		// Remembers the main material's shader so StopBlinking can restore both materials to it;
		// a call while already blinking keeps the one remembered before.
		if (mainMat.shader != blinkShader)
		{
			oldShader = mainMat.shader;
		}
		mainMat.shader = blinkShader;
		legMat.shader = blinkShader;
		// Starting false makes the first tick, 0.1 s in, fade to 0.2 alpha.
		isBlinked = false;
		this.ReinvokeRepeating(Blink, 0.1f, 0.1f);
	}

	private void Blink()
	{
		isBlinked = !isBlinked;
		float alpha = isBlinked ? 0.2f : 1;
		Color c = new Color(1, 1, 1, alpha);
		mainMat.color = c;
		legMat.color = c;

		if (headItem)
		{
			headItem.SetActive(!isBlinked);
		}
	}

	private void StopBlinking()
	{
		this.CancelInvoke(Blink);
		// Restores only while the blink shader is on, so stopping an idle cap leaves its shaders
		// untouched.
		if (mainMat.shader == blinkShader)
		{
			mainMat.color = Color.white;
			legMat.color = Color.white;
			mainMat.shader = oldShader;
			legMat.shader = oldShader;
		}

		if (headItem)
		{
			headItem.SetActive(true);
		}
	}
}
