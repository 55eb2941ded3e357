using UnityEngine;

public static class Logging
{
	// Callers decide when to log; this only writes the line to the log
	public static void DebugLog(string message) {
		Debug.Log(message);
	}
}
