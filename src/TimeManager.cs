using UnityEngine;

// Keeps track of the time and manages time scale
public class TimeManager : MonoBehaviour
{
	// Time since last frame with max value applied
	public static float deltaTime;
	private const float maxFrameTime = 0.2f;

	// Time multiplier
	public static float animationTimeScale = 1.0f;
	public static float timeScale;
	
	void Update()
	{
		// Clamped to 0.2 seconds so a long hitch cannot jump timers and movement.
		deltaTime = Time.smoothDeltaTime;

		if (deltaTime > maxFrameTime)
		{
			deltaTime = maxFrameTime;
		}
	}
}
