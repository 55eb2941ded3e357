using UnityEngine;
using System.Collections.Generic;

// Responsible for spawning buildings in the world. Stores buildings to clear when needed
public class BuildingSpawner : MonoBehaviour
{
	#region Variables and properties
	
	// Pool manager
	public BuildingManager buildingManager;
	
	// Active buildings
	List<Building> currentBuildings;
	
	// Part of the world that was left behind
	List<Building> lastBuildings;
	
	// Slots
	List<Transform> leftSlots;
	List<Transform> rightSlots;
	readonly bool loggingEnabled = false;
	
	Transform buildingAnchor;
	
	#endregion
	
	#region Interface methods
	
	// Initializes buildings pools
	public void Init(Transform buildingAnchor)
	{
		buildingManager.Init();
		this.buildingAnchor = buildingAnchor;
		currentBuildings = new List<Building>();
	}
	
	// Spawns buildings from slot arrays
	public void SpawnBuildings(List<Transform> leftSlots, List<Transform> rightSlots, List<Transform> cornerSlots)
	{
		// Buildings from the previous call become the ones ClearLast removes.
		this.lastBuildings = currentBuildings;
		currentBuildings = new List<Building>();
		
		this.leftSlots = leftSlots;
		this.rightSlots = rightSlots;
		
		foreach(Transform corner in cornerSlots)
		{
			SpawnCornerOrBuilding(corner);
		}
		
		// Empties the caller's corner list once spawned.
		cornerSlots.Clear();
			
		if(!DebugOptions.dontSpawnBuildings)
		{
			SpawnSideBuildings(Side.Left);
			SpawnSideBuildings(Side.Right);
		}
	}
	
	// Spawns buildings on one side of the street
	public void SpawnSideBuildings(Side side)
	{
		if(loggingEnabled)
			Logging.DebugLog(string.Format("------ {0} ------", side.ToString()));
		
		List<Transform> currentSide = side == Side.Left ? leftSlots : rightSlots;
		
		// Null entries split a side into stretches that are each filled separately.
		while(currentSide.Count > 0)
		{
			// We are no longer broad enough to place a regular set
			if(currentSide[0] == null)
			{
				currentSide.RemoveAt(0);
			}
			
			// Count the number of slots we are wide enough for
			int stretchLength = 0;
			
			// Counts slots up to the next null, which separates stretches.
			for(int i = 0; i < currentSide.Count && currentSide[i] != null; i++)
			{
				++stretchLength;
			}
			
			// Spawn buildings
			SpawnStretchBuildings(currentSide, stretchLength, side);
			
			// Remove processed slots
			currentSide.RemoveRange(0, stretchLength);
		}
	}
	
	// Spawns a single set of buildings
	public void SpawnStretchBuildings(List<Transform> sideSlots, int stretchLength, Side side)
	{
		int available = stretchLength;
		int usedSlots = 0;
		
		if(loggingEnabled)
			Logging.DebugLog(string.Format("Stretch length: {0}", stretchLength));
		
		while(available > 0)
		{
			// Get building
			Building b = buildingManager.GetRandomBuilding(available);
			
			currentBuildings.Add(b);
			
			// Pivot index is the first free slot plus the anchor offset for this side.
			int currentIndex = usedSlots + b.GetAnchorOffset(side == Side.Left);
			
			if(loggingEnabled)
			{
				string type = b.size == 3 ? "Triple" : (b.size == 2 ? "Double" : "Single");
				Logging.DebugLog(string.Format("{4} Allocated: {0}, index: {1}, type: {2}, slot total: {3}", 
				                               available, usedSlots, 
				                               type, 
				                               stretchLength, 
				                               side == Side.Left ? "Left" : "Right"));
			}
			
			// The building is rotated and placed at its anchor slot and parented to the building
			// anchor.
			Transform slot = sideSlots[currentIndex];
			Transform btf = b.transform;
			
			btf.SetEulerY(slot.eulerAngles.y);
			btf.position = slot.position;
			btf.parent = buildingAnchor;
			
			// Each building takes its size in slots; the pickers never return more than are
			// available.
			available -= b.size;
			usedSlots += b.size;
			
			if(loggingEnabled)
				Logging.DebugLog("\n");
		}
	}
	
	// Spawns a polybanner on top of a slot
	public void SpawnBillboardOrBuilding(Transform slot)
	{
		if(!DebugOptions.dontSpawnBuildings)
		{
			Building b;
			if(Random.Range(0, 2) == 0) {
				b = buildingManager.GetRandomBanner();
			}
			else {
				b = buildingManager.GetRandomGenericSingleModule();
			}
			currentBuildings.Add(b);
			
			Transform btf = b.transform;
			
			btf.SetEulerY(slot.eulerAngles.y);
			btf.position = slot.position;
			btf.parent = buildingAnchor;
		}
	}

	// Spawns a corner building on top of a slot
	public void SpawnCornerOrBuilding(Transform slot)
	{
		if(!DebugOptions.dontSpawnBuildings)
		{
			Building b = buildingManager.GetCorner();
			currentBuildings.Add(b);
			
			Transform btf = b.transform;
			
			btf.SetEulerY(slot.eulerAngles.y);
			btf.position = slot.position;
			btf.parent = buildingAnchor;
		}
	}
	
	// Notify each building of removal
	public void ClearLast()
	{
		// ClearLast requires SpawnBuildings to have run once; the list is null before that.
		foreach(Building b in lastBuildings)
			b.Remove();
			
		// Emptied so the same buildings are not removed twice.
		lastBuildings.Clear();
	}
	
	public void ClearCurrent()
	{
		foreach(Building b in currentBuildings)
			b.Remove();
		
		currentBuildings.Clear();
	}
	
	public void ClearAll()
	{
		// Removes old buildings first, then current ones.
		ClearLast();
		ClearCurrent();
	}
	
	#endregion
}
