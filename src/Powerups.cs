/*
 * Tracks the run's powerups. Stored boosts are spent at StartRun, and a picked-up magnet, double
 * coins or rocket each start the shared PowerTimer, whose PowerRunningOut and PowerRanOut calls
 * end whatever is active. Rocket and magnet state is applied to the Cap's coin collider and rocket
 * and to the Town's speed, while the invulnerable field and the Is* queries let other code read
 * the state. Init must run before StartRun, since it sets the static instance, cap, town and
 * timer.
 */
using UnityEngine;

public class Powerups : MonoBehaviour
{
	/// <summary>
	/// Values double as indices into usedPowers, which is sized to its nine members.
	/// </summary>
	public enum UsedPowerup
	{
		ExtraLives,
		Magnet,
		Turbo,
		Doubles,
		LevelBoost,
		DoublePoints,
		UltraMagnet,
		MorePowerups,
		HeadStart
	}

	public static Powerups instance;

	private Cap cap;

	private Town town;

	private PowerTimer powerTimer;

	private AudioControl audioControl;

	private bool ultraMagnetActive;

	private bool levelBoostActive;

	private bool doublePointsActive;

	private bool megaStartActive;

	private bool morePowerupsActive;

	private bool rocketEnabled;

	private bool doubleCoinsEnabled;

	private bool magnetEnabled;

	public bool invulnerable;

	/// <summary>
	/// Replaced with a fresh array in Init and Reset, so the counts cover one run.
	/// </summary>
	public int[] usedPowers = new int[9];

	public PowerMagnetEffect magnetEffect;

	public PowerDoubleEffect doubleCoinEffect;

	public void Init(Cap cap, Town town)
	{
		instance = this;
		this.cap = cap;
		this.town = town;
		powerTimer = CreationHelper.SpawnScriptInstance<PowerTimer>(base.transform);
		powerTimer.Init(this);
		usedPowers = new int[9];
	}

	private void Start()
	{
		audioControl = AudioControl.instance;
	}

	/// <summary>
	/// Each stored boost above zero is spent by one and marked active for this run.
	/// </summary>
	public void StartRun()
	{
		if (ShouldUseDoublePoints())
		{
			doublePointsActive = true;
			PowerupManager.DoublePointBoosts--;
			usedPowers[(int)UsedPowerup.DoublePoints]++;
		}
		if (ShouldUseLevelBoost())
		{
			levelBoostActive = true;
			PowerupManager.LevelBoosts--;
			usedPowers[(int)UsedPowerup.LevelBoost]++;
		}
		if (ShouldUseUltraMagnet())
		{
			ultraMagnetActive = true;
			PowerupManager.UltraMagnetBoosts--;
			ToggleMagnet(enable: true);
			usedPowers[(int)UsedPowerup.UltraMagnet]++;
		}
		if (ShouldUseMorePowerups())
		{
			morePowerupsActive = true;
			PowerupManager.MorePowerupsBoosts--;
			usedPowers[(int)UsedPowerup.MorePowerups]++;
		}
		if (ShouldUseMegaHeadStart())
		{
			// Set before ToggleRocket so the town speeds up by 5 rather than 2.
			megaStartActive = true;
			PowerupManager.MegaHeadStartBoosts--;
			ToggleRocket(enable: true);
			powerTimer.Run(CalcHeadStartRocketTime());
			usedPowers[(int)UsedPowerup.HeadStart]++;
		}
	}

	/// <summary>
	/// Covers the head start's 5000 units in 60-second steps, adding 2 to speed after each. From
	/// speed 10, 37.5 per second would need 133 s, so 60 s cover 2250. At 12, 45 per second would
	/// need 61 s, so 60 s cover 2700. At 14 the last 50 take about 0.95 s, for 120.95 s in all.
	/// </summary>
	private float CalcHeadStartRocketTime()
	{
		float speed = town.speed;
		float distanceLeft = 5000f;
		float timeNeeded = 0f;
		float totalTime = 0f;
		do
		{
			float distancePerSecond = speed * 5f * 5f * 0.15f;
			timeNeeded = distanceLeft / distancePerSecond;
			if (timeNeeded > 60f)
			{
				distanceLeft -= distancePerSecond * 60f;
				speed += 2f;
				totalTime += 60f;
			}
			else
			{
				totalTime += timeNeeded;
			}
		}
		while (timeNeeded > 60f);
		return totalTime;
	}

	public void PickedUpRocket()
	{
		powerTimer.Run(5 + PowerupManager.TurboLevel);
		ToggleRocket(enable: true);
		audioControl.PlayPowerupPickup();
		usedPowers[(int)UsedPowerup.Turbo]++;
		Stats.PowerupTurboUsedTimes++;
	}

	/// <summary>
	/// Sets the rocket flags directly instead of through ToggleRocket, so the coin collider is left
	/// to the caller.
	/// </summary>
	public void SuperJump()
	{
		powerTimer.Run(5 + PowerupManager.TurboLevel);
		audioControl.PlayPowerupPickup();
		cap.StartRocket(withRocket: false);
		town.ChangeSpeed(megaStartActive ? 5 : 2);
		rocketEnabled = true;
		invulnerable = true;
	}

	public bool IsRocketEnabled()
	{
		return rocketEnabled;
	}

	private void ToggleRocket()
	{
		ToggleRocket(!rocketEnabled);
	}

	/// <summary>
	/// Enabling while already enabled only refreshes the cap's rocket, so the speed change and
	/// collider growth happen once per flight.
	/// </summary>
	private void ToggleRocket(bool enable)
	{
		if (enable)
		{
			if (!rocketEnabled)
			{
				cap.StartRocket(withRocket: true);
				cap.ScaleCoinCollider(8f);
				town.ChangeSpeed(megaStartActive ? 5 : 2);
			}
			else
			{
				cap.RocketRefreshed();
			}
		}
		else
		{
			town.ChangeSpeed();
			cap.FinishRocket();
			// Keeps the enlarged collider while the ultra magnet is active.
			if (!IsUltraMagnetActive())
			{
				cap.ScaleCoinCollider();
			}
		}
		rocketEnabled = enable;
		invulnerable = enable;
	}

	private void RocketRunningOut()
	{
		cap.RocketRunningOut();
	}

	/// <summary>
	/// ToggleRocket clears invulnerable, but the last line sets it again so protection lasts 1.5
	/// more seconds; MakeVulnerable then clears it unless a new rocket has started.
	/// </summary>
	private void RocketRanOut()
	{
		ToggleRocket(enable: false);
		this.Reinvoke(MakeVulnerable, 1.5f);
		if (megaStartActive)
		{
			megaStartActive = false;
		}
		if (GameInfo.mode == GameInfo.GameMode.Kite)
		{
			// In kite mode the end of the rocket also ends the superjump.
			GameController.instance.StopSuperJump();
		}
		invulnerable = true;
	}

	public void PickedUpMagnet()
	{
		powerTimer.Run(5 + PowerupManager.MagnetLevel);
		ToggleMagnet(enable: true);
		audioControl.PlayPowerupPickup();
		usedPowers[(int)UsedPowerup.Magnet]++;
		Stats.PowerupMagnetUsedTimes++;
	}

	public bool IsMagnetEnabled()
	{
		return magnetEnabled;
	}

	private void MagnetRanOut()
	{
		ToggleMagnet(enable: false);
	}

	private void ToggleMagnet(bool enable)
	{
		magnetEnabled = enable;
		if (magnetEnabled)
		{
			cap.ScaleCoinCollider(8f);
			audioControl.PlayMagnet();
			magnetEffect.Play();
		}
		else
		{
			cap.ScaleCoinCollider();
			audioControl.StopMagnet();
			magnetEffect.Stop();
		}
	}

	public void PickedUpDoubleCoins()
	{
		powerTimer.Run(5 + PowerupManager.DoubleCoinsLevel);
		doubleCoinsEnabled = true;
		audioControl.PlayPowerupPickup();
		doubleCoinEffect.Play();
		usedPowers[(int)UsedPowerup.Doubles]++;
		Stats.PowerupDoubleUsedTimes++;
	}

	public bool IsDoubleCoinsEnabled()
	{
		return doubleCoinsEnabled;
	}

	private void DoubleCoinsRanOut()
	{
		doubleCoinsEnabled = false;
		doubleCoinEffect.Stop();
	}

	public void PowerRunningOut()
	{
		if (rocketEnabled)
		{
			RocketRunningOut();
		}
	}

	/// <summary>
	/// All timed powers share one timer, so this ends each one that is active; the magnet stays on
	/// while the ultra magnet holds it.
	/// </summary>
	public void PowerRanOut()
	{
		if (doubleCoinsEnabled)
		{
			DoubleCoinsRanOut();
		}
		if (rocketEnabled)
		{
			RocketRanOut();
		}
		if (magnetEnabled && !ultraMagnetActive)
		{
			MagnetRanOut();
		}
	}

	public void UsedContinue()
	{
		usedPowers[(int)UsedPowerup.ExtraLives]++;
		Stats.PowerupLifeUsedTimes++;
	}

	public bool IsUltraMagnetActive()
	{
		return ultraMagnetActive;
	}

	public bool IsLevelBoostActive()
	{
		return levelBoostActive;
	}

	public bool IsDoublePointsActive()
	{
		return doublePointsActive;
	}

	public bool IsMegaStartActive()
	{
		return megaStartActive;
	}

	public bool IsMorePowerupsActive()
	{
		return morePowerupsActive;
	}

	public bool ShouldUseMegaHeadStart()
	{
		return PowerupManager.MegaHeadStartBoosts > 0;
	}

	public bool ShouldUseLevelBoost()
	{
		return PowerupManager.LevelBoosts > 0;
	}

	public bool ShouldUseDoublePoints()
	{
		return PowerupManager.DoublePointBoosts > 0;
	}

	public bool ShouldUseUltraMagnet()
	{
		return PowerupManager.UltraMagnetBoosts > 0;
	}

	public bool ShouldUseMorePowerups()
	{
		return PowerupManager.MorePowerupsBoosts > 0;
	}

	private void MakeVulnerable()
	{
		if (!rocketEnabled)
		{
			invulnerable = false;
		}
	}

	public void Pause()
	{
		powerTimer.Pause();
	}

	public void Resume()
	{
		powerTimer.Unpause();
	}

	public void Stop()
	{
		powerTimer.Stop();
	}

	/// <summary>
	/// Cancels any pending MakeVulnerable call and clears the run state; turning the magnet off
	/// also restores the default coin collider.
	/// </summary>
	public void Reset()
	{
		CancelInvoke();
		levelBoostActive = false;
		megaStartActive = false;
		ultraMagnetActive = false;
		doublePointsActive = false;
		morePowerupsActive = false;
		invulnerable = false;
		doubleCoinsEnabled = false;
		rocketEnabled = false;
		usedPowers = new int[9];
		doubleCoinEffect.Stop();
		ToggleMagnet(enable: false);
	}
}
