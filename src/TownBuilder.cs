/*
 * Builds the road one street at a time: each street is some straight segments followed by a final
 * turn, each placed at the exit anchor of the one before. SpawnSegment is the shared step: it
 * positions a segment, adds props and, unless suppressed, road items, then advances
 * nextSegmentStart and parents the segment under the town. Two lists rotate on each new street, so
 * the previous street stays in place until CleanupLastStreet removes it. In Normal mode a
 * countdown of streets moves the ground among Beach, Water and Town, and a transition straight is
 * inserted at each switch.
 */
using UnityEngine;
using System.Collections.Generic;

public class TownBuilder : MonoBehaviour {
	
	public PropSpawner propSpawner;
	public RoadItemSpawner roadItemSpawner;
	public RoadSegmentManager roadSegmentManager;
	
	/// <summary>
	/// Segments of the street being built; on the next street this list becomes lastSegments, which
	/// CleanupLastStreet or ClearAll removes.
	/// </summary>
	private List<RoadSegment> currentSegments = new List<RoadSegment>();
	private Transform nextSegmentStart;
	private List<RoadSegment> lastSegments;
	private Town town;
	
	private int segmentCount = 0;
	/// <summary>
	/// True only while BuildMinigameStreet runs, so its segments get no random diamonds or items
	/// besides the word texts.
	/// </summary>
	private bool emptyStreet = false;

	private TurnRoadSegment currentFinalTurn;
	
	private GroundType currentGroundType = GroundType.Beach;
	/// <summary>
	/// Streets left before the ground changes; it counts down only in Normal mode and is
	/// int.MaxValue where the ground should never change.
	/// </summary>
	private int streetsUntilGroundTypeChange;
	public int groundStreetsToChangeMin;
	public int groundStreetsToChangeMax;
	public int waterStreetsToChangeMin;
	public int waterStreetsToChangeMax;
	public int townStreetsToChangeMin;
	public int townStreetsToChangeMax;

	private bool canSpawnSpecialStraight = true;
	/// <summary>
	/// True only while BuildFirstStreet builds, which keeps diamonds and random road items off the
	/// opening street.
	/// </summary>
	private bool isFirstStreet = true;

	public void Init(Town town) 
	{
		this.town = town;
		roadItemSpawner.Init(town.spawnablesAnchor);
		propSpawner.Init(town.spawnablesAnchor);
		roadSegmentManager.Init();

		nextSegmentStart = town.startingAnchor;
		
		// Bridges ground falls to ChangeGroundType's default, so its countdown is int.MaxValue and
		// it never changes.
		if (GameInfo.mode == GameInfo.GameMode.Bridges) {
			ChangeGroundType(GroundType.Bridges);
		}
		else if (GameInfo.mode == GameInfo.GameMode.Kite) {
			ChangeGroundType(GroundType.Water);
		}
		else if (GameInfo.mode == GameInfo.GameMode.Normal) {
			ChangeGroundType(GroundType.Beach);
		}
	}

	public void RunStarted() 
	{
		roadItemSpawner.RunStarted();
	}

	public void BuildFirstStreet() 
	{
		// Set again here because Reset calls this after clearing, which restarts the ground
		// countdown for the new run.
		if (GameInfo.mode == GameInfo.GameMode.Bridges) {
			ChangeGroundType(GroundType.Bridges);
		}
		else if (GameInfo.mode == GameInfo.GameMode.Kite) {
			ChangeGroundType(GroundType.Water);
		}
		else if (GameInfo.mode == GameInfo.GameMode.Normal) {
			ChangeGroundType(GroundType.Beach);
		}

		isFirstStreet = true;
		BridgesMinigame.firstSegment = true;

		// Until the tutorial is completed, the opening street is the fixed tutorial layout instead
		// of one generated straight.
		if (PlayerInfo.tutorialCompleted) {
			BuildStreetFrom(town.startingAnchor,1);
		}
		else { 
			BuildTutorialStreet(town.startingAnchor);
		}

		isFirstStreet = false;
		BridgesMinigame.firstSegment = false;
	}
	
	public void BuildStreetFrom(Transform anchor, int segmentCount) 
	{
		nextSegmentStart = anchor;
		BuildStreet(segmentCount);
	}
	
	public void BuildStreet(int segmentCount) 
	{
		this.segmentCount = segmentCount;
		
		// Once cleared, it stays false for the whole street while a rocket is on or the mode isn't
		// Normal; in Normal mode it is set true again after the street.
		canSpawnSpecialStraight = canSpawnSpecialStraight && !Powerups.instance.IsRocketEnabled() && GameInfo.mode == GameInfo.GameMode.Normal;
		
		lastSegments = currentSegments;
		currentSegments = new List<RoadSegment>();
		
		roadItemSpawner.ChangeStreet();
		propSpawner.ChangeStreet();

		// Decremented before the straights; e.g. a count of 3 set during one street reaches 0
		// three streets later, and that street switches ground at its first straight.
		if (GameInfo.mode == GameInfo.GameMode.Normal)
			streetsUntilGroundTypeChange--;
		
		for (int i = 0; i < this.segmentCount; i++) {
			CreateStraightSegment();
		}
		
		// Every street ends with a turn chosen for the current ground type.
		CreateFinalTurn();
		
		if (GameInfo.mode == GameInfo.GameMode.Normal)
			canSpawnSpecialStraight = true;
	}
	
	public void BuildTutorialStreet(Transform anchor) 
	{
		nextSegmentStart = anchor;
		
		lastSegments = currentSegments;
		currentSegments = new List<RoadSegment>();
		
		roadItemSpawner.ChangeStreet();
		propSpawner.ChangeStreet();
		
		// Tutorial street: one fixed straight and a left-corner turn, with no countdown change.
		SpawnSegment(roadSegmentManager.GetTutorialStraight());
		
		currentFinalTurn = roadSegmentManager.GetFinalTurn(RoadSegment.Type.CornerLeft);
		SpawnSegment(currentFinalTurn);
		
		canSpawnSpecialStraight = true;
	}

	public void BuildDiamondStreet(Transform anchor)
	{
		// Raised only while this street's segments spawn, and lowered at the end.
		BridgesMinigame.spawnDiamondPrefabs = true;
		nextSegmentStart = anchor;
		
		lastSegments = currentSegments;
		currentSegments = new List<RoadSegment>();
		
		roadItemSpawner.ChangeStreet();
		propSpawner.ChangeStreet();
		
		// The count comes from the bridges minigame; these straights skip the ground-change check.
		for (int i=0; i<GameController.instance.bridgesMinigame.diamondSegments; i++) 
			SpawnSegment(roadSegmentManager.GetStraight(currentGroundType));
		
		CreateFinalTurn();
		
		canSpawnSpecialStraight = true;
		BridgesMinigame.spawnDiamondPrefabs = false;
	}

	public void BuildMinigameStreet(Transform anchor, string[][] wordSets, int[] correctWordIndices) 
	{
		emptyStreet = true;
		
		nextSegmentStart = anchor;
		
		lastSegments = currentSegments;
		currentSegments = new List<RoadSegment>();
		
		roadItemSpawner.ChangeStreet();
		propSpawner.ChangeStreet();
		
		//Spawn minimum 1 straight segments
		int segments = Mathf.Max(Mathf.CeilToInt((wordSets.Length + 1)/4.0f),1);
		
		// segments = ceil((sets + 1) / 4), at least 1; e.g. 5 word sets give ceil(1.5) = 2
		// straights.
		for (int i=0; i<segments; i++) 
			SpawnSegment(roadSegmentManager.GetStraight(currentGroundType));
		
		var itemAnchors = new List<RoadSegmentItemAnchor>();
		
		for (int i = 0; i < segments; i++) {
			// The list is fresh, so its first entries are exactly these straights, and their
			// anchors are collected in spawn order.
			itemAnchors.AddRange(currentSegments[i].itemAnchors);
		}
		
		// Loop starting at third item of list (index 2) each set has 2 anchors (start and finish)
		for (int i = 2, j=0; i < itemAnchors.Count && j < wordSets.Length; i += 2, j++) {
			// Each set uses an anchor pair, so set j goes on anchor 2 + 2j; sets beyond the
			// available anchors are not placed, and correctWordIndices must have an entry for each
			// placed set.
			roadItemSpawner.SpawnMinigameTexts(itemAnchors[i].transform,  wordSets[j], correctWordIndices[j]);
		}
		
		CreateFinalTurn();
		
		emptyStreet = false;
		canSpawnSpecialStraight = true;
	}
	
	private void CreateStraightSegment() 
	{
		// When the count has run out, this straight becomes the transition piece for the old and
		// new ground, and ChangeGroundType starts a fresh countdown.
		if (streetsUntilGroundTypeChange <= 0) 
		{
			var oldGroundType = currentGroundType;
			var newGroundType = GetNextGroundType(currentGroundType);
			ChangeGroundType(newGroundType);
			
			if (newGroundType == GroundType.Beach && oldGroundType == GroundType.Water)
				SpawnSegment(roadSegmentManager.GetStraightWaterToGround());
			
			else if (newGroundType == GroundType.Water && oldGroundType == GroundType.Beach)
				SpawnSegment(roadSegmentManager.GetStraightGroundToWater());
			
			else if (newGroundType == GroundType.Beach && oldGroundType == GroundType.Town)
				SpawnSegment(roadSegmentManager.GetStraightTownToGround());
			
			else if (newGroundType == GroundType.Town && oldGroundType == GroundType.Beach)
				SpawnSegment(roadSegmentManager.GetStraightGroundToTown());

			else if (newGroundType == GroundType.Water && oldGroundType == GroundType.Town)
				SpawnSegment(roadSegmentManager.GetStraightTownToWater());

			else if (newGroundType == GroundType.Town && oldGroundType == GroundType.Water)
				SpawnSegment(roadSegmentManager.GetStraightWaterToTown());
		}
		else
		{
			SpawnSegment(roadSegmentManager.GetStraight(currentGroundType));
		}
	}
	
	private void CreateFinalTurn() 
	{
		currentFinalTurn = roadSegmentManager.GetFinalTurn(currentGroundType);
		SpawnSegment(currentFinalTurn);
	}
	
	private void SpawnSegment(RoadSegment segment) 
	{
		currentSegments.Add(segment);
		
		Transform t = segment.transform;
		// The segment starts where the previous exit anchor was, so a new street must set
		// nextSegmentStart first, as the Build methods do with their anchor.
		t.CopyPosRotFrom(nextSegmentStart);
		propSpawner.SpawnPropsForSegment(segment);

		// Items are skipped on minigame streets, during mega start and on the first street; props
		// are always spawned.
		if (!emptyStreet && !Powerups.instance.IsMegaStartActive() && !isFirstStreet) {
			
			roadItemSpawner.SpawnDiamonds(segment);

			foreach (var itemAnchor in segment.itemAnchors) {
				roadItemSpawner.SpawnRandom(itemAnchor);
			}
		}
		
		nextSegmentStart = segment.GetNextSegmentAnchorStraight();

		// Parented under the town's roads anchor so it moves with the town.
		town.AddSegment(t);
	}
	
	private void ChangeGroundType(GroundType type)
	{
		currentGroundType = type;
		
		switch (type)
		{
		case GroundType.Beach:
			// Integer Random.Range excludes its max, e.g. 2 and 5 give 2, 3 or 4.
			streetsUntilGroundTypeChange = Random.Range(groundStreetsToChangeMin, groundStreetsToChangeMax);
			break;
		case GroundType.Water:
			// In Kite mode the water never ends.
			streetsUntilGroundTypeChange = (GameInfo.mode == GameInfo.GameMode.Kite) ? int.MaxValue : Random.Range(waterStreetsToChangeMin, waterStreetsToChangeMax);
			break;
		case GroundType.Town:
			streetsUntilGroundTypeChange = Random.Range(townStreetsToChangeMin, townStreetsToChangeMax); 
			break;
		default:
			// Bridges and any other type never change.
			streetsUntilGroundTypeChange = int.MaxValue;
			break;
		}
	}
	
	private GroundType GetNextGroundType(GroundType type) 
	{
		switch (type)
		{
		case GroundType.Beach:
			// Even chance between the two other ground types.
			return Random.value > 0.5f ? GroundType.Water : GroundType.Town;
		case GroundType.Water:
			return Random.value > 0.5f ? GroundType.Beach : GroundType.Town;
		case GroundType.Town:
			return Random.value > 0.5f ? GroundType.Water : GroundType.Beach;
		default:
			return type;
		}
	}
	
	public void CleanupLastStreet() 
	{
		ClearStreet(lastSegments);
		roadItemSpawner.ClearLast();
		propSpawner.ClearLast();
	}
	
	private void ClearStreet(List<RoadSegment> streetSegments) 
	{
		// A null list is skipped; otherwise each segment is removed and the list is emptied.
		if (streetSegments != null) {

			foreach (var segment in streetSegments) {
				segment.Remove();
			}
			
			streetSegments.Clear();
		}
	}
	
	private void ClearAll() 
	{
		ClearStreet(lastSegments);
		ClearStreet(currentSegments);
		
		roadItemSpawner.ClearAll();
		propSpawner.ClearAll();
	}
	
	// Reset

	public void Reset() 
	{
		// Clears both streets and all spawned items before rebuilding the opening street.
		ClearAll();
		BuildFirstStreet();
	}
}
