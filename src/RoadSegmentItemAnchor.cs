/*
 * Per-anchor settings that RoadItemSpawner.SpawnRandom reads before spawning.
 */
using UnityEngine;

public class RoadSegmentItemAnchor : MonoBehaviour
{
	public GroundType groundType;
	public RoadItemPatternForceMode forcedMode;
	public bool obstaclesDisabled;
}
