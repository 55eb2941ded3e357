using UnityEngine;

public static class NumberExtensions
{
	// Rounds down, so 2.9 gives 2 and -0.5 gives -1
	public static int ToFloorInt(this float value) {
		return Mathf.FloorToInt(value);
	}
}
