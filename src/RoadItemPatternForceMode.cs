/*
 * Lists seven modes with None first, so the default value zero is None.
 */
using UnityEngine;

public enum RoadItemPatternForceMode
{
	None,
	Straight,
	ToUp,
	ToDown,
	ToMiddle,
	ToLeft,
	ToRight
}
