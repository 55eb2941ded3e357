/*
 * RollerAdjuster sets a roller's end position from its item count. RollerControl forwards touch
 * down, drag and up to a Roller.
 */
using UnityEngine;

public class RollerAdjuster : MonoBehaviour
{
	public float initialY;
	public float perItemY;

	public int itemCount;
	
	void Awake()
	{
		Roller control = GetComponent<Roller>();
		// A zero count falls back to the child count. With 8 children, initialY 0 and perItemY
		// 0.5, endY is 4.
		if(itemCount == 0)
			itemCount = control.transform.childCount;

		control.SetEndY(initialY + itemCount * perItemY);
	}
}

public class RollerControl : Touchable
{
	public Roller roller;
	
	public override void OnTouchDown()
	{
		roller.Pressed();
	}
	public override void OnTouchDrag()
	{
		roller.Dragged();
	}
	public override void OnTouchUp()
	{
		roller.Released();
	}
}
