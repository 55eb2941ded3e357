/*
 * Holds the building pools and picks the next building for a street stretch based on the slots
 * left. GetRandomBuilding only chooses sizes that fit, takes a special variant about one time in
 * four when that special pile has items, and keeps two flags across calls that insert runs of
 * parks or walls on stretches wider than three slots.
 */
using UnityEngine;

// Controls Building pools and spawning. Decides when to put park or wall in the row
public class BuildingManager : MonoBehaviour
{
	public Pool singleGenericPile;
	public Pool doubleGenericPile;
	public Pool tripleGenericPile;
	
	public Pool singleSpecialPile;
	public Pool doubleSpecialPile;
	public Pool tripleSpecialPile;
	
	public Pool parkPile;
	public Pool wallPile;
	
	public Pool billboardPile;
	
	public Pool cornerPool;
	
	bool canSpawnWall;
	bool canSpawnPark;
	
	/// <summary>
	/// Generic, park, wall and corner pools get fixed counts, while the special and billboard pools
	/// use the parameterless Init.
	/// </summary>
	public void Init()
	{
		singleGenericPile.Init(36);
		doubleGenericPile.Init(28);
		tripleGenericPile.Init(10);
		parkPile.Init(5);
		wallPile.Init(5);
		
		singleSpecialPile.Init();
		doubleSpecialPile.Init();
		tripleSpecialPile.Init();
		
		billboardPile.Init();
		
		cornerPool.Init(7);
	}
	
	public Building GetRandomBanner()
	{
		return billboardPile.GetRandomItem<Building>();
	}

	public Building GetRandomSingleModule()
	{
		if(Random.Range(0, 4) == 0 && singleSpecialPile.Size > 0) {
			return singleSpecialPile.GetRandomItem<Building>();
		}
		else {
			return singleGenericPile.GetRandomItem<Building>();
		}
	}
	
	public Building GetRandomGenericSingleModule()
	{
		return singleGenericPile.GetRandomItem<Building>();
	}

	public Building GetRandomDoubleModule()
	{
		if(Random.Range(0, 4) == 0 && doubleSpecialPile.Size > 0) {
			return doubleSpecialPile.GetRandomItem<Building>();
		}
		else {
			return doubleGenericPile.GetRandomItem<Building>();
		}
	}

	public Building GetRandomTripleModule()
	{
		if(Random.Range(0, 4) == 0 && tripleSpecialPile.Size > 0) {
			return tripleSpecialPile.GetRandomItem<Building>();
		}
		else {
			return tripleGenericPile.GetRandomItem<Building>();
		}
	}
	
	public Building GetRandomBuilding(int availableSlots)
	{
		if(availableSlots > 3)
		{	
			if(canSpawnPark)
			{
				return GetPark();
			}
			else if(canSpawnWall)
			{
				return GetWall();
			}
			else
			{
				// Only a roll of 9 out of 0–9 arms a flag, so about one call in ten. The park or
				// wall itself comes on a later call that has more than three slots.
				if(Random.Range(0, 10) > 8)
				{
					if(Random.Range(0, 2) == 0)
						canSpawnPark = true;
					else
						canSpawnWall = true;
				}
				
				int r = Random.Range(0, 3);
				
				if(r == 2)
					return GetRandomTripleModule();


				else if(r == 1)
					return GetRandomDoubleModule();

				else
					return GetRandomSingleModule();
			}
		}
		else if(availableSlots > 2)
		{
			return (Random.Range(0, 2) == 1) ? GetRandomDoubleModule() : GetRandomSingleModule();
		}
		else
		{
			return GetRandomSingleModule();
		}
	}
	
	Building GetPark()
	{
		// The flag stays set half the time, so a run of parks has length n with chance 1 in 2^n:
		// one park half the time, two a quarter of the time.
		canSpawnPark = Random.Range(0, 2) == 0;
		return parkPile.GetItem<Building>(0);
	}
	
	Building GetWall()
	{
		canSpawnWall = Random.Range(0, 2) == 0;
		return wallPile.GetItem<Building>(0);
	}
	
	public Building GetCorner()
	{
		return cornerPool.GetRandomItem<Building>();
	}
}
