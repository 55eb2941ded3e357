// A road segment's forced ground, or None to keep the current one
public enum GroundOverride
{
	None,
	Ground,
	Water
}
