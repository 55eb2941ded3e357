// A swipe's direction, and the way the cap moves or turns
public enum Direction
{
	Forward,
	Backward,
	Left,
	Right
}
