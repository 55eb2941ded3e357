/*
 * Resets the cap's camera when a jump or slide animation event fires.
 */
using UnityEngine;

public class CapCameraAnimationCallback : MonoBehaviour
{
	public Cap cap;

	private void JumpOrSlideAnimCompleted()
	{
		cap.ResetCam();
	}
}
