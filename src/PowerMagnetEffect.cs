// The effect shown while the magnet is on.
public class PowerMagnetEffect : PowerEffect {
}
