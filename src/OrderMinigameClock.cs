/*
 * Counts down from the time set by Run, showing whole seconds each frame, and fails the order
 * minigame at zero; Update stays off until Run.
 */
using UnityEngine;

public class OrderMinigameClock : MonoBehaviour
{
	private OrderMinigame control;

	public ShadowedTextMesh timeDisplay;

	private float time;

	private void Awake()
	{
		base.enabled = false;
	}

	public void Init(OrderMinigame control)
	{
		this.control = control;
	}

	public void Run()
	{
		// Six seconds plus two per extra-time level, so level 2 gives 10.
		time = 6 + PowerupManager.ExtraTimeLevel * 2;
		base.enabled = true;
		timeDisplay.Text = time.ToFloorInt().ToString();
	}

	private void Update()
	{
		// The failure fires on the first frame after time has dropped to zero or below.
		if (time > 0f)
		{
			time -= TimeManager.deltaTime;
			timeDisplay.Text = time.ToFloorInt().ToString();
		}
		else
		{
			TimeUp();
		}
	}

	private void TimeUp()
	{
		Stop();
		timeDisplay.Text = "0";
		control.MinigameFailed();
	}

	public void Stop()
	{
		base.enabled = false;
	}
}
