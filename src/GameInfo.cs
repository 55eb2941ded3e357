// What kind of run the next start plays: the normal run or one of the two contest modes.
public static class GameInfo
{
	// Normal comes first, so default(GameMode) is Normal.
	public enum GameMode {
		Normal,
		Bridges,
		Kite
	}

	public static GameMode mode;

	// Back to the normal run (GameController.Reset, after every run).
	public static void Reset() {
		mode = GameMode.Normal;
	}
}
