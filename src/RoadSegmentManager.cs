/*
 * Hands out pooled road segments by role and ground type, and Init must be called before any
 * getter. The ground-type getters switch on GroundType and return null for any value they don't
 * list. Transition getters call GetItem() with no index, while most others pick at random.
 */
using UnityEngine;

public class RoadSegmentManager : MonoBehaviour
{
	public Pool straightPool;
	public Pool straightWaterPool;
	public Pool straightTownPool;
	public Pool straightBridgePool;
	public Pool midTurnPool;

	public Pool finalTurnPool;
	public Pool finalTurnWaterPool;
	public Pool finalTurnTownPool;
	public Pool finalTurnBridgePool;
	public Pool specialPrefabBridgePool;
	
	public Pool straightGroundToWaterPool;
	public Pool straightWaterToGroundPool;
	public Pool straightGroundToTownPool;
	public Pool straightTownToGroundPool;
	public Pool straightWaterToTownPool;
	public Pool straightTownToWaterPool;

	public void Init()
	{
		straightPool.Init();
		straightWaterPool.Init();
		straightTownPool.Init();
		straightBridgePool.Init();
		finalTurnPool.Init();
		finalTurnWaterPool.Init();
		midTurnPool.Init();
		finalTurnTownPool.Init();
		finalTurnBridgePool.Init();
		specialPrefabBridgePool.Init();
		straightGroundToWaterPool.Init();
		straightWaterToGroundPool.Init();
		straightWaterToTownPool.Init();
		straightTownToWaterPool.Init();
		straightGroundToTownPool.Init();
		straightTownToGroundPool.Init();
	}
	
	public RoadSegment GetStraight()
	{
		return straightPool.GetRandomItem<RoadSegment>();
	}

	public RoadSegment GetTutorialStraight()
	{
		// Takes index 1 of the straight pool instead of a random entry.
		return straightPool.GetItem<RoadSegment>(1);
	}
	
	public RoadSegment GetStraight(GroundType groundType)
	{
		switch (groundType) {
			case GroundType.Beach:
			{
				return straightPool.GetRandomItem<RoadSegment>();
			}
			case GroundType.Water:
			{
				return straightWaterPool.GetRandomItem<RoadSegment>();
			}
			case GroundType.Town:
			{
				return straightTownPool.GetRandomItem<RoadSegment>();
			}
			case GroundType.Bridges:
			{
				// Bridge straights come from the special-prefab pool while diamond prefabs are on
				// or for the first segment, otherwise from the ordinary bridge pool.
				Pool pool = (BridgesMinigame.spawnDiamondPrefabs || BridgesMinigame.firstSegment) ? specialPrefabBridgePool : straightBridgePool;
				return pool.GetRandomItem<RoadSegment>();
			}
		}
		return null;
	}
	
	public RoadSegment GetStraightGroundToWater()
	{
		return straightGroundToWaterPool.GetItem<RoadSegment>();
	}
	
	public RoadSegment GetStraightWaterToGround()
	{
		return straightWaterToGroundPool.GetItem<RoadSegment>();
	}
	
	public RoadSegment GetStraightWaterToTown()
	{
		return straightWaterToTownPool.GetItem<RoadSegment>();
	}
	
	public RoadSegment GetStraightTownToWater()
	{
		return straightTownToWaterPool.GetItem<RoadSegment>();
	}
	
	public RoadSegment GetStraightTownToGround()
	{
		return straightTownToGroundPool.GetItem<RoadSegment>();
	}
	
	public RoadSegment GetStraightGroundToTown()
	{
		return straightGroundToTownPool.GetItem<RoadSegment>();
	}
	
	public RoadSegment GetSpecialStraight()
	{
		return null;
	}

	public RoadSegment GetSpecialStraight(RoadSegment.Type type)
	{
		return null;
	}

	public TurnRoadSegment GetFinalTurn()
	{
		return finalTurnPool.GetRandomItem<TurnRoadSegment>();
	}
	
	/// <summary>
	/// Mirrors GetStraight(GroundType), except that Bridges always takes the bridge turn pool.
	/// </summary>
	public TurnRoadSegment GetFinalTurn(GroundType type)
	{
		switch (type) {
			case GroundType.Beach:
			{
				return finalTurnPool.GetRandomItem<TurnRoadSegment>();
			}
			case GroundType.Water:
			{
				return finalTurnWaterPool.GetRandomItem<TurnRoadSegment>();
			}
			case GroundType.Town:
			{
				return finalTurnTownPool.GetRandomItem<TurnRoadSegment>();
			}
			case GroundType.Bridges:
			{
				return finalTurnBridgePool.GetRandomItem<TurnRoadSegment>();
			}
		}
		return null;
	}
	
	/// <summary>
	/// Scans only the beach final-turn pool by index and takes the first segment of the wanted
	/// kind. With Size 4 and a match only at index 2, it peeks 0, 1 and 2, then calls GetItem(2).
	/// Returns null if nothing matches.
	/// </summary>
	public TurnRoadSegment GetFinalTurn(RoadSegment.Type type)
	{
		TurnRoadSegment turn = null;
		for (int i = 0; i < finalTurnPool.Size; i++)
		{
			TurnRoadSegment candidate = finalTurnPool.PeekItem<TurnRoadSegment>(i);
			if (candidate.type == type)
			{
				turn = finalTurnPool.GetItem<TurnRoadSegment>(i);
				break;
			}
		}
		return turn;
	}
	
	public RoadSegment GetMidTurn()
	{
		return midTurnPool.GetRandomItem<RoadSegment>();
	}
}
