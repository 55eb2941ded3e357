/*
 * Places coins, special pickups, letter coins and obstacles on road segments by moving pattern
 * templates onto item anchors and taking items from pools. SpawnRandom reads the anchor's ground
 * type and obstacle switch, then picks a forced or random pattern and moves it onto the anchor. It
 * spawns a coin at every coin slot and, on every second random call, tries an obstacle at the
 * pattern's obstacle slot. Lane and wave state carry over between calls, and ChangeStreet shifts
 * currentItems into lastItems and renews per-street permits. Init must run before spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class RoadItemSpawner : MonoBehaviour
{
	public Pool movingObstaclePile;
	public Pool smallObstaclePile;
	public Pool smallWaterObstaclePool;
	public Pool smallTownObstaclePool;
	public Pool sideObstaclePile;
	public Pool sideWaterObstaclePool;
	public Pool sideTownObstaclePool;
	public Pool bridgeObstaclePool;
	public Pool wideObstaclePool;
	public Pool wideWaterObstaclePool;
	public Pool coinPile;
	public Pool diamondPile;
	public Pool specialCoinPile;
	public Pool letterCoinPool;
	public Pool minigameTextPool;
	public Pool magnetCoinPool;
	public Pool platinumCapPool;
	public Pool goldCapPool;

	public RoadItemPattern straightPattern;
	public RoadItemPattern upWavePattern;
	public RoadItemPattern downWavePattern;
	public RoadItemPattern leftWavePattern;
	public RoadItemPattern rightWavePattern;

	RoadItemPattern currentPattern;

	/// <summary>
	/// Counts streets until a special coin may appear again. ChangeStreet decrements it and each
	/// special coin resets it to 4.
	/// </summary>
	int specialCoinCooldown = 2;
	/// <summary>
	/// Each coin has a 1 in this value chance of being special, and RunStarted replaces the start
	/// value with 10 or 30.
	/// </summary>
	int specialCoinSpawnRandomMax = 20;

	/// <summary>
	/// Decremented once per coin and once per street. A letter needs it below zero, so after a
	/// letter sets it to 30, thirty further decrements must pass.
	/// </summary>
	int letterCooldown = 1;

	Transform spawnableAnchor;

	Side currentCoinsSide;
	Side lastCoinsSide = Side.Middle;
	public bool upperWave;
	
	int obstacleCooldown;
	/// <summary>
	/// Counts obstacle attempts. Wide and bridge obstacles set it to 3, so two attempts pass before
	/// either can appear again.
	/// </summary>
	int movingObstacleCooldown;

	List<PoolItem> currentItems;
	List<PoolItem> lastItems;

	int coinRotation = 0;

	/// <summary>
	/// Per-street permits that ChangeStreet grants. A special coin withdraws both and a letter
	/// withdraws its own, so a street gets at most one of each.
	/// </summary>
	bool canSpawnSpecialCoin = false;
	bool canSpawnLetter = false;
	
	bool capFlying = false;

	/// <summary>
	/// Caps are only offered while the player holds fewer than 15 of that kind.
	/// </summary>
	bool canSpawnGoldCap
	{
		get
		{
			return PlayerInfo.GoldCaps < 15;
		}
	}

	bool canSpawnPlatinumCap
	{
		get
		{
			return PlayerInfo.PlatinumCaps < 15;
		}
	}

	int streetNum = 0;

	GroundType obstacleGroundType;

	bool obstaclesDisabled;

	bool ultraMagnetOn;

	public void Init(Transform spawnableAnchor)
	{
		currentItems = new List<PoolItem>();
		lastItems = new List<PoolItem>();

		coinPile.Init(50);
		diamondPile.Init(50);
		specialCoinPile.Init(3);
		magnetCoinPool.Init();
		goldCapPool.Init();
		platinumCapPool.Init();
		letterCoinPool.Init(3);
		movingObstaclePile.Init(5);
		bridgeObstaclePool.Init(5);

		smallObstaclePile.Init(12);
		smallWaterObstaclePool.Init(10);
		smallTownObstaclePool.Init(10);
		sideObstaclePile.Init(10);
		sideWaterObstaclePool.Init(10);
		sideTownObstaclePool.Init(10);

		minigameTextPool.Init(5);
		wideObstaclePool.Init(2);
		wideWaterObstaclePool.Init(2);

		this.spawnableAnchor = spawnableAnchor;

		Coin.CoinPickedEvent += CoinPicked;
	}

	public void RunStarted()
	{
		// More powerups makes special coins three times as likely.
		specialCoinSpawnRandomMax = Powerups.instance.IsMorePowerupsActive() ? 10 : 30; 
		ultraMagnetOn = Powerups.instance.IsUltraMagnetActive();
	}

	void OnDestroy()
	{
		Coin.CoinPickedEvent -= CoinPicked;
	}

	public void ChangeStreet()
	{
		lastItems = currentItems;
		currentItems = new List<PoolItem>();
		Randomize();
		bool rocketActive = Powerups.instance.IsRocketEnabled();
		coinRotation = coinRotation % 360;
		specialCoinCooldown--;
		letterCooldown--;
		// A rocket blocks special coins and letters for the whole street.
		canSpawnSpecialCoin = (specialCoinCooldown <= 0) && !rocketActive; 
		canSpawnLetter = !rocketActive;
		streetNum++;
	}

	public void SpawnRandom(RoadSegmentItemAnchor spawnAnchor)
	{
		// Bridges mode skips patterns and obstacles and puts a single coin on the anchor.
		if (GameInfo.mode == GameInfo.GameMode.Bridges)
		{
			SpawnCoinAt(spawnAnchor.transform);
			return;
		}

		obstacleGroundType = spawnAnchor.groundType;
		obstaclesDisabled = spawnAnchor.obstaclesDisabled;

		switch (spawnAnchor.forcedMode)
		{
			case RoadItemPatternForceMode.None:
				{
					SpawnRandom(spawnAnchor.transform);
					break;
				}
			// Forced patterns spawn coins only, neither attempting an obstacle nor advancing
			// obstacleCooldown.
			case RoadItemPatternForceMode.Straight:
				{
					SetPatternForStraight(spawnAnchor.transform);
					SpawnCoins();
					break;
				}
			case RoadItemPatternForceMode.ToUp:
				{
					SetPatternForUpWave(spawnAnchor.transform);
					SpawnCoins();
					break;
				}
			case RoadItemPatternForceMode.ToDown:
				{
					SetPatternForDownWave(spawnAnchor.transform);
					SpawnCoins();
					break;
				}
			case RoadItemPatternForceMode.ToMiddle:
				{
					SpawnRandom(spawnAnchor.transform);
					break;
				}
			case RoadItemPatternForceMode.ToLeft:
				{
					SpawnRandom(spawnAnchor.transform);
					break;
				}
			case RoadItemPatternForceMode.ToRight:
				{
					SpawnRandom(spawnAnchor.transform);
					break;
				}
			default:
				{
					SpawnRandom(spawnAnchor.transform);
					break;
				}
		}
	}
	public void SpawnRandom(Transform spawnAnchor)
	{
		SetRandomPattern(spawnAnchor);
		SpawnCoins();

		if (!obstaclesDisabled)
		{
			// The pre-increment means the attempt comes on the second call after a reset. With
			// obstacles disabled, the count stays as it is.
			if (++obstacleCooldown == 2)
			{
				SpawnRandomObstacle();
			}
		}

		// Remembered so the next SetRandomPattern answers an up wave with a down wave.
		upperWave = (currentPattern == upWavePattern);
	}

	public void Randomize()
	{
		currentCoinsSide = (Side)Random.Range(0, 3);
		upperWave = false;
	}

	public void SpawnMinigameTexts(Transform anchor, string[] words, int correctWordIndex)
	{
		currentPattern = straightPattern;

		currentPattern.transform.CopyPosRotFrom(anchor);

		currentPattern.MoveSmallObstacleMid();

		MinigameTextSet smallObstacle = minigameTextPool.GetRandomItem<MinigameTextSet>();

		smallObstacle.SetWords(words, correctWordIndex);

		Transform trans = smallObstacle.transform;
		trans.CopyPosRotFrom(currentPattern.smallObstacleSlot);
		trans.parent = spawnableAnchor;

		currentItems.Add(smallObstacle);
	}

	public void SetRandomPattern(Transform anchor)
	{
		// Saved before choosing. After an up wave comes a down wave; otherwise 1 roll in 10 is an
		// up wave, and the rest pick a lane, straight if it stayed and waved if it moved.
		lastCoinsSide = currentCoinsSide;
		if (upperWave)
		{
			SetPatternForDownWave();
		}
		else if (Random.Range(0, 10) == 0)
		{
			SetPatternForUpWave();
		}
		else
		{
			SetRandomDirection();

			if (currentCoinsSide == lastCoinsSide)
			{
				SetPatternForStraight();
			}
			else
			{
				SetPatternForWaved();
			}
		}
		currentPattern.transform.CopyPosRotFrom(anchor);
	}

	void SpawnCoins()
	{
		foreach (Transform coinSlot in currentPattern.coinSlots)
		{
			SpawnCoinAt(coinSlot);
		}
	}

	public void SpawnDiamonds(RoadSegment segment)
	{
		// Forces diamond prefabs for these anchors and restores the caller's flag afterwards. The
		// flag only changes the choice in Bridges mode.
		bool spawnDiamondPrefabs = BridgesMinigame.spawnDiamondPrefabs;
		BridgesMinigame.spawnDiamondPrefabs = true;
		foreach (Transform anchor in segment.diamondAnchors)
		{
			SpawnCoinAt(anchor);
		}
		BridgesMinigame.spawnDiamondPrefabs = spawnDiamondPrefabs;
	}

	void SpawnCoinAt(Transform coinSlot)
	{
		// Priority order: forced diamond, special item, letter, a diamond in non-Normal modes
		// (70%), then an ordinary coin.
		Coin coin;
		if (GameInfo.mode == GameInfo.GameMode.Bridges &&
		    BridgesMinigame.spawnDiamondPrefabs)
		{
			coin = diamondPile.GetItem<Coin>();
		}
		else if (ShouldSpawnSpecialCoinNow())
		{
			// The upper bound is exclusive: with a pool Size of 3 this gives 0–4, so the magnet
			// coin is 1 in 5. Ultra magnet drops 0 and leaves 1–4.
			int type = (ultraMagnetOn == true) ? Random.Range(1, specialCoinPile.Size + 2) : Random.Range(0, specialCoinPile.Size + 2);
			if (type == 0)
			{
				coin = magnetCoinPool.GetItem<Coin>();
			}
			else if (type == 1 && GameInfo.mode == GameInfo.GameMode.Normal)
			{
				float cap = Random.value;

				// Platinum above 0.3, gold below. A capped kind or a value of exactly 0.3 falls
				// back to a random special coin.
				if (cap > 0.3f && canSpawnPlatinumCap)
				{
					coin = platinumCapPool.GetItem<Coin>();
				}
				else if (cap < 0.3f && canSpawnGoldCap)
				{
					coin = goldCapPool.GetItem<Coin>();
				}
				else
				{
					coin = specialCoinPile.GetRandomItem<Coin>();
				}
			}
			else if (GameInfo.mode == GameInfo.GameMode.Bridges)
			{
				// Peeks indexes from 0 until it finds a non-Rocket item, then takes that index. If
				// index 0 is a Rocket, it peeks 1, i becomes 2, and GetItem(1) takes it. The loop
				// ends only if such an item exists.
				coin = specialCoinPile.PeekItem<Coin>();
				int i = 1;

				while (coin.type == Coin.Type.Rocket)
				{
					coin = specialCoinPile.PeekItem<Coin>(i++);
				}
				
				coin = specialCoinPile.GetItem<Coin>(i - 1);
			}
			else if (GameInfo.mode == GameInfo.GameMode.Kite)
			{
				coin = specialCoinPile.PeekItem<Coin>();
				int i = 1;
				
				// Same walk, also skipping Minigame items.
				while (coin.type == Coin.Type.Rocket || coin.type == Coin.Type.Minigame)
				{
					coin = specialCoinPile.PeekItem<Coin>(i++);
				}
				
				coin = specialCoinPile.GetItem<Coin>(i - 1);
			}
			else
			{
				// Reached in Normal mode for type 2 and above, and in other modes for any type but
				// 0.
				coin = specialCoinPile.GetRandomItem<Coin>();
			}
			
			specialCoinCooldown = 4;
			canSpawnSpecialCoin = false;
			canSpawnLetter = false;
		}
		else if (ShouldSpawnLetterNow())
		{
			coin = letterCoinPool.GetItem<Coin>();
			letterCooldown = 30;
			canSpawnLetter = false;
		}
		else if (GameInfo.mode != GameInfo.GameMode.Normal && Random.value < 0.7f)
		{
			coin = diamondPile.GetItem<Coin>();
		}
		else
		{
			coin = coinPile.GetItem<Coin>();
		}

		letterCooldown--;

		currentItems.Add(coin);
		
		Transform trans = coin.transform;
		trans.position = coinSlot.position;
		if (coin.type == Coin.Type.Normal)
		{
			// Only normal coins get the roll angle, stepped 10 per coin, and are registered with
			// CoinRotator; CoinPicked unregisters them.
			trans.rotation = Quaternion.Euler(new Vector3(0, 90, coinRotation += 10));
			CoinRotator.AddCoin(coin);
		}
		trans.parent = spawnableAnchor;
	}

	void SetPatternForStraight(Transform atAnchor)
	{
		SetPatternForStraight();
		currentPattern.transform.CopyPosRotFrom(atAnchor);
	}

	void SetPatternForStraight()
	{
		currentPattern = straightPattern;
		// The obstacle slot stays out of the coin lane. Side lanes put it in the middle 4 times in
		// 5 and in the far lane otherwise, and middle coins get left or right at even odds.
		switch (currentCoinsSide)
		{
			case Side.Left:
				{
					currentPattern.MoveCoinsLeft();
					if (Random.Range(0, 5) != 0)
					{
						currentPattern.MoveSmallObstacleMid();
					}
					else
					{
						currentPattern.MoveSmallObstacleRight();
					}
					break;
				}
			case Side.Middle:
				{
					currentPattern.MoveCoinsMiddle();
					if (Random.Range(0, 2) == 0)
					{
						currentPattern.MoveSmallObstacleLeft();
					}
					else
					{
						currentPattern.MoveSmallObstacleRight();
					}
					break;
				}
			case Side.Right:
				{
					currentPattern.MoveCoinsRight();
					if (Random.Range(0, 5) != 0)
					{
						currentPattern.MoveSmallObstacleMid();
					}
					else
					{
						currentPattern.MoveSmallObstacleLeft();
					}
					break;
				}
		}
	}

	void SetPatternForUpWave(Transform atAnchor)
	{
		SetPatternForUpWave();
		currentPattern.transform.CopyPosRotFrom(atAnchor);
	}

	void SetPatternForUpWave()
	{
		currentPattern = upWavePattern;
		currentPattern.MoveEverything(currentCoinsSide);
		upperWave = true;
	}

	void SetPatternForDownWave(Transform atAnchor)
	{
		SetPatternForDownWave();
		currentPattern.transform.CopyPosRotFrom(atAnchor);
	}

	void SetPatternForDownWave()
	{
		currentPattern = downWavePattern;
		currentPattern.MoveEverything(currentCoinsSide);
		upperWave = false;
	}

	void SetPatternForWaved(Transform atAnchor)
	{
		SetPatternForWaved();
		currentPattern.transform.CopyPosRotFrom(atAnchor);
	}

	void SetPatternForWaved()
	{
		// Reached only after a lane change, and SetRandomDirection never jumps between Left and
		// Right, so the final branch covers Right to Middle. Rightward moves use rightWavePattern
		// and leftward moves leftWavePattern, with the other obstacle position 1 time in 5.
		if (lastCoinsSide == Side.Middle && currentCoinsSide == Side.Right)
		{
			currentPattern = rightWavePattern;
			currentPattern.MoveCoinsRight();
			if (Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleLeft();
			}
			else
			{
				currentPattern.MoveSmallObstacleRight();
			}
		}
		else if (lastCoinsSide == Side.Left && currentCoinsSide == Side.Middle)
		{
			currentPattern = rightWavePattern;
			currentPattern.MoveCoinsMiddle();
			if (Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleRight();
			}
			else
			{
				currentPattern.MoveSmallObstacleMid();
			}
		}
		else if (lastCoinsSide == Side.Middle && currentCoinsSide == Side.Left)
		{
			currentPattern = leftWavePattern;
			currentPattern.MoveCoinsLeft();
			if (Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleRight();
			}
			else
			{
				currentPattern.MoveSmallObstacleLeft();
			}
		}
		else
		{
			currentPattern = leftWavePattern;
			currentPattern.MoveCoinsMiddle();
			if (Random.Range(0, 5) == 0)
			{
				currentPattern.MoveSmallObstacleLeft();
			}
			else
			{
				currentPattern.MoveSmallObstacleMid();
			}
		}
	}

	void SetRandomDirection()
	{
		// From a side lane it stays 1 time in 4, else goes Middle. From Middle it stays 1 in 6,
		// goes Right 3 in 6 and Left 2 in 6.
		if (lastCoinsSide == Side.Left)
		{
			int rand = Random.Range(0, 4);
			if (rand == 0)
			{
				currentCoinsSide = Side.Left;
			}
			else
			{
				currentCoinsSide = Side.Middle;
			}
		}
		else if (lastCoinsSide == Side.Middle)
		{
			int rand = Random.Range(0, 6);
			if (rand == 0)
			{
				currentCoinsSide = Side.Middle;
			}
			else if (rand < 4)
			{
				currentCoinsSide = Side.Right;
			}
			else
			{
				currentCoinsSide = Side.Left;
			}
		}
		else
		{
			int rand = Random.Range(0, 4);
			if (rand == 0)
			{
				currentCoinsSide = Side.Right;
			}
			else
			{
				currentCoinsSide = Side.Middle;
			}
		}
	}

	public void SpawnRandomObstacle()
	{
		// Each attempt counts down the wide/bridge cooldown and resets obstacleCooldown, even if
		// nothing is placed. Town ground always gets a small obstacle. A down wave that kept its
		// lane may get a wide one, and non-up-wave patterns on water may get a bridge one (each 1
		// in 4 once the cooldown allows). Otherwise only a lane change gets a small obstacle.
		movingObstacleCooldown--;
		obstacleCooldown = 0;
		if (obstacleGroundType == GroundType.Town)
		{
			SpawnSmallObstacle();
		}
		else if (currentCoinsSide == lastCoinsSide &&
		         currentPattern == downWavePattern &&
		         movingObstacleCooldown <= 0 &&
		         Random.Range(0, 4) == 0)
		{
			SpawnWideObstacle();
		}
		else if (!upperWave &&
		    movingObstacleCooldown <= 0 &&
		    Random.Range(0, 4) == 0 &&
		    obstacleGroundType == GroundType.Water)
		{
			SpawnBridgeObstacle();
		}
		else if (currentCoinsSide != lastCoinsSide)
		{
			SpawnSmallObstacle();
		}
	}

	void SpawnSmallObstacle()
	{
		// With the slot off-centre, 1 time in 5 a side obstacle is turned by the pattern's
		// addedRotation and told its side. Pools follow ground type: Beach, Water, then Town for
		// anything else.
		if (!currentPattern.IsObstacleMid() && Random.Range(0, 5) == 0)
		{
			var pool = obstacleGroundType == GroundType.Beach
				? sideObstaclePile
				: (obstacleGroundType == GroundType.Water ? sideWaterObstaclePool : sideTownObstaclePool);
			SpawnObstacleAndRotate(pool.GetRandomItem<Obstacle>(), currentPattern.smallObstacleSlot);
		}
		else
		{
			var pool = obstacleGroundType == GroundType.Beach
				? smallObstaclePile
				: (obstacleGroundType == GroundType.Water ? smallWaterObstaclePool : smallTownObstaclePool);
			SpawnObstacle(pool.GetRandomItem<Obstacle>(), currentPattern.smallObstacleSlot);
		}
	}

	void SpawnBridgeObstacle()
	{
		movingObstacleCooldown = 3;
		
		currentPattern.MoveSmallObstacleMid();
		SpawnObstacle(bridgeObstaclePool.GetItem<Obstacle>(), currentPattern.smallObstacleSlot);
	}

	void SpawnWideObstacle()
	{
		movingObstacleCooldown = 3;

		currentPattern.MoveSmallObstacleMid();
		var pool = obstacleGroundType == GroundType.Beach ? wideObstaclePool : wideWaterObstaclePool;
		SpawnObstacle(pool.GetItem<Obstacle>(), currentPattern.smallObstacleSlot);
	}

	void SpawnMovingObstacle()
	{
		movingObstacleCooldown = 3;

		currentPattern.MoveSmallObstacleMid();
		SpawnObstacle(bridgeObstaclePool.GetItem<Obstacle>(), currentPattern.smallObstacleSlot);
	}

	void SpawnObstacle(Obstacle obstacle, Transform slot)
	{
		currentItems.Add(obstacle);
		Transform trans = obstacle.transform;		
		trans.CopyPosRotFrom(slot);
		trans.parent = spawnableAnchor;
	}

	void SpawnObstacleAndRotate(Obstacle obstacle, Transform slot)
	{
		currentItems.Add(obstacle);
		Transform trans = obstacle.transform;		
		trans.CopyPosRotFrom(slot);
		trans.SetEulerY(trans.eulerAngles.y + currentPattern.addedRotation);
		trans.parent = spawnableAnchor;
		obstacle.SetForSide(currentPattern.currentObstacleSide);
	}

	void CoinPicked(Coin coin)
	{
		// Dropping the coin from both lists keeps later clears from touching collected coins.
		currentItems.Remove(coin);
		lastItems.Remove(coin);
		CoinRotator.RemoveCoin(coin);
	}

	bool ShouldSpawnSpecialCoinNow()
	{
		return canSpawnSpecialCoin && Random.Range(0, specialCoinSpawnRandomMax) == 0;
	}

	bool ShouldSpawnLetterNow()
	{
		return canSpawnLetter && letterCooldown < 0 && Random.Range(0, 10) < 3;
	}

	public void ClearLast()
	{
		if (lastItems != null)
		{
			foreach (var item in lastItems)
			{
				item.Remove();
			}
			lastItems.Clear();
		}

	}

	public void ClearAll()
	{
		ClearLast();

		foreach (var item in currentItems)
		{
			item.Remove();
		}
		currentItems.Clear();

		// Resets to 4, not the start value of 2, so after a clear special coins wait four street
		// changes.
		specialCoinCooldown = 4;
		letterCooldown = 1;
		streetNum = 0;
	}

}
