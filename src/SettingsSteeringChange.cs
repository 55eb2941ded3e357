/*
 * Acts as a touch switch between gyro and swipe steering, tinting the active choice's material
 * yellow and the other grey. Devices with neither an accelerometer nor a gyroscope get swipe
 * steering forced and the switch hidden.
 */
using UnityEngine;

public class SettingsSteeringChange : Touchable
{
	public Material gyroMaterial;
	public Material swipeMaterial;
	
	void Awake()
	{
		if(SystemInfo.supportsAccelerometer || SystemInfo.supportsGyroscope)
		{
			ToggleSteeringToGyro(Options.SteeringWithGyro);
		}
		else // no motion sensors, always swipe steering
		{
			Options.SteeringWithGyro = false;
			gameObject.SetActive(false);
		}
	}
	
	private void ToggleSteeringToGyro(bool enable)
	{
		Options.SteeringWithGyro = enable;
		
		if(enable)
		{
			// These are Material references, so the tint applies to every renderer using them.
			gyroMaterial.color = Color.yellow;
			swipeMaterial.color = Color.grey;
		}
		else
		{
			gyroMaterial.color = Color.grey;
			swipeMaterial.color = Color.yellow;
		}
	}

	public override void OnTouchUp()
	{
		ToggleSteeringToGyro(!Options.SteeringWithGyro);
	}
}
