using UnityEngine;

// What the game asks of the device: network, screen shape and shadow support.
public static class Device
{
	public static bool IsConnected() {
		return Application.internetReachability != NetworkReachability.NotReachable;
	}

	// Short side over long side: 0.5625 on a 9:16 screen
	public static float UIRange {
		get { return Mathf.Min(Screen.width, Screen.height) / (float)Mathf.Max(Screen.width, Screen.height); }
	}

	// Long side over short side: 1.777 on a 9:16 screen, 1.333 on 3:4
	public static float ScreenAspectRaw {
		get { return Mathf.Max(Screen.width, Screen.height) / (float)Mathf.Min(Screen.width, Screen.height); }
	}

	public static bool SupportsShadows() {
		return SystemInfo.supportsShadows;
	}
}
