/*
 * Fills each road segment's prop slots with lamps, signs and other props, and adds a godray or a
 * banner per street, taking them all from pools. For each segment, SpawnPropsForSegment advances
 * the per-street segment counter and rolls one prop per slot. It then places the godray on the
 * fourth segment, or maybe a banner on the fifth to seventh. ChangeStreet moves currentProps to
 * lastProps, so ClearLast removes the previous street while the current one stays. Init must run
 * first.
 */
using UnityEngine;
using System.Collections.Generic;

public class PropSpawner : MonoBehaviour
{
	public Pool lampPool = null;
	public Pool signPool = null;
	public Pool otherPool = null;
	public Pool godrayPool = null;
	public Pool bannerPool = null;

	private int currentStreetSegmentNum = 0;

	/// <summary>
	/// Cooldowns count slots, not segments. Every SpawnRandomProp call decrements all three, and a
	/// spawn resets its cooldown before that decrement, so a lamp at slot n allows the next lamp at
	/// slot n+3 and a sign at n+15.
	/// </summary>
	private int lampBaseCooldown = 3;
	private int lampCurrentCooldown = 0;

	private int signBaseCooldown = 15;
	private int signCurrentCooldown = 0;

	private int otherBaseCooldown = 3;
	private int otherCurrentCooldown = 0;

	/// <summary>
	/// Counts streets, since ChangeStreet decrements it. From 2, two street changes pass before the
	/// first banner, and three after each banner.
	/// </summary>
	private int bannerCurrentCooldown = 2;
	private int bannerBaseCooldown = 3;

	private Transform spawnableAnchor;

	private List<PoolItem> currentProps = new List<PoolItem>();
	private List<PoolItem> lastProps;

	public void Init(Transform spawnableAnchor)
	{
		this.spawnableAnchor = spawnableAnchor;
		lampPool.Init(30);
		signPool.Init(10);
		otherPool.Init(20);
		godrayPool.Init(1);
		bannerPool.Init(1);
	}

	public void ChangeStreet()
	{
		lastProps = currentProps;
		currentProps = new List<PoolItem>();
		bannerCurrentCooldown--;
		currentStreetSegmentNum = 0;
	}

	void SpawnRandomProp(Transform slot)
	{
		PoolItem prop = null;
		float addedRotation = 0;

		// 0–99. Below 25 takes a lamp if one is ready. Below 60 (including 0–24 while the lamp
		// cools down) takes a sign if ready, else another prop. 60 and up leaves the slot empty.
		int randNum = Random.Range(0, 100);

		if (lampCurrentCooldown <= 0 && randNum < 25)
		{
			lampCurrentCooldown = lampBaseCooldown;
			prop = lampPool.GetItem<PoolItem>();
		}
		else if (randNum < 60)
		{
			if (signCurrentCooldown <= 0)
			{
				signCurrentCooldown = signBaseCooldown;
				prop = signPool.GetRandomItem<PoolItem>();
				float rotation = slot.localEulerAngles.y;
				if (Mathf.Approximately(rotation, 90) || Mathf.Approximately(rotation, 180))
				{
					addedRotation = 180;
				}
			}
			else if (otherCurrentCooldown <= 0)
			{
				otherCurrentCooldown = otherBaseCooldown;
				prop = otherPool.GetRandomItem<PoolItem>();
			}
		}
		otherCurrentCooldown--;
		lampCurrentCooldown--;
		signCurrentCooldown--;


		if (prop != null)
		{
			SpawnProp(slot, prop, addedRotation);
		}
	}

	public void SpawnPropsForSegment(RoadSegment segment)
	{

		currentStreetSegmentNum++;

		foreach (var slot in segment.propSlots)
		{
			SpawnRandomProp(slot);
		}

		if (currentStreetSegmentNum == 4)
		{
			SpawnGodray(segment.transform);
		}
		else
		{
			if (CanSpawnBanner(segment))
			{
				if (Random.Range(0, 2) == 0)
				{
					SpawnBanner(segment.transform);
				}
			}
		}
	}

	private void SpawnGodray(Transform slot)
	{
		SpawnProp(slot, godrayPool.GetItem<PoolItem>(), 0);
	}

	private bool CanSpawnBanner(RoadSegment segment)
	{
		return	bannerCurrentCooldown <= 0 &&
				currentStreetSegmentNum > 4 &&
				currentStreetSegmentNum <= 7 &&
				segment.type != RoadSegment.Type.Bridge &&
				segment.type != RoadSegment.Type.Catwalk &&
				segment.type != RoadSegment.Type.Balloon;
	}

	private void SpawnBanner(Transform slot)
	{
		bannerCurrentCooldown = bannerBaseCooldown;
		SpawnProp(slot, bannerPool.GetItem<PoolItem>(), 90);
	}

	void SpawnProp(Transform slot, PoolItem prop, float addedRotation)
	{
		var transform = prop.transform;
		transform.parent = spawnableAnchor;
		transform.position = slot.position;
		transform.SetEulerY(slot.eulerAngles.y + addedRotation);

		currentProps.Add(prop);
	}

	public void ClearLast()
	{
		if (lastProps != null)
		{
			foreach (var prop in lastProps)
			{
				prop.Remove();
			}
			lastProps.Clear();
		}

	}

	public void ClearAll()
	{
		ClearLast();
		foreach (var prop in currentProps)
		{
			prop.Remove();
		}
		currentProps.Clear();
	}
}
