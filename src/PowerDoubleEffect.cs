// The effect shown while double coins are on.
public class PowerDoubleEffect : PowerEffect {
}
