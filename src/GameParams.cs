using UnityEngine;

// Fixed numbers of the town: street lengths and the water plane heights.
public static class GameParams
{
	// Straight segments of a street, before its final turn
	private const int minStreetLength = 3;
	private const int maxStreetLength = 6;

	// In Bridges mode the water lies lower, under the bridges.
	public static readonly Vector3 waterPlanePositionNormal = new Vector3(0f, -0.2f, 0f);
	public static readonly Vector3 waterPlanePositionBridges = new Vector3(0f, -2f, 0f);

	public static int GetRandomStreetLength() {
		return Random.Range(minStreetLength, maxStreetLength + 1);
	}
}
