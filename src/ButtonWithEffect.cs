/*
 * Plays the shared click particle at the button before the normal touch-down handling.
 */
using UnityEngine;

public class ButtonWithEffect : ButtonWithEvent {
	
	public override void OnTouchDown() 
	{
		ButtonClickEffect.EmitAt(transform.position);
		
		base.OnTouchDown();
	}
}
