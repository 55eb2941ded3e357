// What the cap is running on
public enum GroundType
{
	Beach,
	Water,
	Town,
	Bridges
}
