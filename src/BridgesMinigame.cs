/*
 * Holds two static flags shared by all instances and a per-instance diamond segment count that
 * defaults to one.
 */
using UnityEngine;

public class BridgesMinigame : MonoBehaviour
{
	public static bool firstSegment;
	public int diamondSegments = 1;
	public static bool spawnDiamondPrefabs = false;

	public void Init(GameController controller)
	{
	}
}
