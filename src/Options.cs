/*
 * Keeps the music volume, sound volume and gyro steering choice in static fields, stores them in
 * PlayerPrefs and announces changes through static events. Each setter acts only when the value
 * differs, then saves all three settings and fires its event. Load reads the stored values back
 * without firing events, and falls back to defaults on any exception.
 */
using UnityEngine;
using EventExtensions;

public static class Options
{
	public static event EventDelegate SteeringMethodChangedEvent;
	public static event EventDelegate MusicVolumeChanged;
	public static event EventDelegate SoundVolumeChanged;

	public static float MusicVolume
	{
		set
		{
			if (musicVolume != value)
			{
				musicVolume = value;
				Save();
				MusicVolumeChanged.Fire();
			}
		}
		get
		{
			return musicVolume;
		}
	}

	public static float SoundVolume
	{
		set
		{
			if (soundVolume != value)
			{
				soundVolume = value;
				Save();
				SoundVolumeChanged.Fire();
			}
		}
		get
		{
			return soundVolume;
		}
	}

	public static bool SteeringWithGyro
	{
		set
		{
			if (steeringWithGyro != value)
			{
				steeringWithGyro = value;
				// Unlike the volume setters, listeners run here before the new choice is written
				// to PlayerPrefs.
				SteeringMethodChangedEvent.Fire();
				Save();
			}
		}
		get
		{
			return steeringWithGyro;
		}
	}

	private static float musicVolume = 0.75f;
	private static float soundVolume = 0.75f;
	private const string musicVolumePrefsKey = "OptionsMusicVol";
	private const string soundVolumePrefsKey = "OptionsSoundVol";
	private const string steeringMethodPrefsKey = "SteeringMethod";

	private static bool steeringWithGyro;

	/// <summary>
	/// All three keys are rewritten on every change, then flushed with PlayerPrefs.Save.
	/// </summary>
	public static void Save()
	{
		PlayerPrefs.SetFloat(musicVolumePrefsKey, musicVolume);
		PlayerPrefs.SetFloat(soundVolumePrefsKey, soundVolume);
		PlayerPrefs.SetInt(steeringMethodPrefsKey, steeringWithGyro.ToBit());
		PlayerPrefs.Save();
	}

	public static void Load()
	{
		try
		{
			// Clamp01 turns a stored 1.4 into 1 and a stored -0.2 into 0.
			musicVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(musicVolumePrefsKey, 0.75f));
			soundVolume = Mathf.Clamp01(PlayerPrefs.GetFloat(soundVolumePrefsKey, 0.75f));
			// A stored 1 enables gyro steering only if the device reports a gyroscope or
			// accelerometer; otherwise it loads as false.
			steeringWithGyro = PlayerPrefs.GetInt(steeringMethodPrefsKey, 0) == 1 && (SystemInfo.supportsGyroscope || SystemInfo.supportsAccelerometer);

		}
		catch (System.Exception)
		{
			musicVolume = 0.75f;
			soundVolume = 0.75f;
			steeringWithGyro = false;
		}
	}
}
