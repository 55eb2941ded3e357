// Game rules shared by the panes, the run data and the server payload.
public static class GameHelper
{
	// Points of a run: coins plus distance, doubled by the double points boost. It depends on its
	// arguments only, so RunData can check stored points against it before sending.
	public static int CalcPoints(int coins, int distance, bool doublePoints) {
		int points = coins + distance;
		return doublePoints ? points * 2 : points;
	}
}
