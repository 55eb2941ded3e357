/*
 * Runs a tap-to-stay-afloat energy meter: each frame without a tap drains energy, each tap adds
 * one unit up to maxEnergy, and reaching zero drowns the player and disables the component.
 * Distance reported through AddDistance fills superjump power. SuperJump spends that power once it
 * reaches 1, refilling energy, widening the coin collider and starting the Powerups jump, and
 * SuperJumpEnd clears the flag afterwards.
 */
using UnityEngine;

public class KitesurfingMinigame : MonoBehaviour
{
	private float currentEnergy;

	private float superjumpPower;

	public float maxEnergy = 10f;

	public float energyPerSecond = 2f;

	public int distanceToSuperJump = 250;

	private bool superJumpActive;

	private Powerups powerups;

	public bool canSuperjump => superjumpPower >= 1f;

	public float speedScale => currentEnergy / maxEnergy;

	private void Awake()
	{
		// Starts disabled so energy does not drain until StartMinigame refills the meter and
		// enables Update.
		base.enabled = false;
		powerups = Object.FindObjectOfType<Powerups>();
	}

	public void StartMinigame()
	{
		currentEnergy = maxEnergy;
		superjumpPower = 0f;
		base.enabled = true;
	}

	public void Stop()
	{
		base.enabled = false;
	}

	public void AddDistance(int distance)
	{
		if (!superJumpActive)
		{
			// With distanceToSuperJump at 250, five calls of 50 bring power to 1.0; power can pass
			// 1, but the bar only gets the clamped fraction.
			superjumpPower += (float)distance / distanceToSuperJump;
			UIControl.instance.SetSuperjumpProgress(Mathf.Clamp01(superjumpPower));
		}
	}

	public void SuperJump()
	{
		if (canSuperjump)
		{
			superjumpPower = 0f;
			UIControl.instance.SetSuperjumpProgress(0f);
			superJumpActive = true;
			currentEnergy = maxEnergy;
			GameController.instance.cap.ScaleCoinCollider(15f);
			powerups.SuperJump();
		}
	}

	public void SuperJumpEnd()
	{
		if (!Powerups.instance.IsUltraMagnetActive())
		{
			// Leaves the collider enlarged while the ultra magnet is active.
			GameController.instance.cap.ScaleCoinCollider();
		}
		superJumpActive = false;
		superjumpPower = 0f;
	}

	private void Update()
	{
		// Nothing drains or refills while paused, not playing, invulnerable or mid-superjump.
		if (GameController.instance.IsPaused() || !GameController.instance.IsPlaying() || superJumpActive || GameController.instance.IsInvulnerable())
		{
			return;
		}
		if (Input.GetMouseButtonDown(0))
		{
			currentEnergy += 1f;
			if (currentEnergy > maxEnergy)
			{
				currentEnergy = maxEnergy;
			}
		}
		else
		{
			// At the default 2 per second, a full 10-unit meter empties in 5 seconds with no taps.
			currentEnergy -= Time.deltaTime * energyPerSecond;
		}
		if (currentEnergy <= 0f)
		{
			currentEnergy = 0f;
			if (superJumpActive)
			{
				SuperJumpEnd();
			}
			GameController.instance.Drown();
			base.enabled = false;
		}
		PowerDisplay.UpdatePower(currentEnergy / maxEnergy);
	}
}
