// Switches for trying things out during development; a release keeps each one off.
public static class DebugOptions
{
	// Streets get no buildings beside them
	public static bool dontSpawnBuildings = false;
}
