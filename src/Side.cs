/// <summary>
/// Left is zero, Middle is one and Right is two, matching their order.
/// </summary>
public enum Side
{
	Left,
	Middle,
	Right
}
