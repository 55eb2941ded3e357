/*
 * Keeps a daily launch streak counted from a stored first-login date and unlocks the
 * consecutive-days achievement as it grows. Start sets the static instance before Load, which
 * parses the saved "count.date" string, and Check then extends or resets the streak and saves it.
 */
using UnityEngine;
using System;

public class ConsecutiveLaunchChecker : MonoBehaviour {

	private const string datePrefsKey = "date";

	private static ConsecutiveLaunchChecker instance;

	private int consecutiveDaysSinceFirstLogin;
	private DateTime firstLoginDate;

	private void Start() {

		instance = this;
		this.Load();

	}

	private void Load() {

		try {

			string dateLine = PlayerPrefs.GetString(datePrefsKey);
			
			if (!String.IsNullOrEmpty(dateLine)) {
				string[] separated = dateLine.Split(new char[] { '.' });

				this.consecutiveDaysSinceFirstLogin = int.Parse(separated[0]);
				// The saved time ends in Z, so Parse yields local time and ToUniversalTime
				// restores UTC for the subtraction in Check.
				this.firstLoginDate = DateTime.Parse(separated[1]).ToUniversalTime();

				this.Check();
			} else {
				Reset();
			}

		}
		catch (Exception) {
			Reset();
		}

	}

	private void Save() {

		// The "u" format contains no dots, so the split on '.' in Load yields exactly the count
		// and the date.
		PlayerPrefs.SetString(datePrefsKey, this.consecutiveDaysSinceFirstLogin + "." + this.firstLoginDate.ToString("u"));
		PlayerPrefs.Save();
		
	}

	public static void Reset() {

		if (instance) {
			instance.InstanceReset();
		}

	}

	private void InstanceReset() {

		this.consecutiveDaysSinceFirstLogin = 0;
		this.firstLoginDate = DateTime.UtcNow;

		this.Save();

	}

	private void Check() {

		int daysSince = (DateTime.UtcNow - this.firstLoginDate).Days;

		// The streak holds only if the whole days elapsed equal the stored count or one more. For
		// example, count 3 with 4 days elapsed gives 4, while 6 days resets to 0 from now.
		if (daysSince >= this.consecutiveDaysSinceFirstLogin 
		    && daysSince <= this.consecutiveDaysSinceFirstLogin + 1) {
			this.consecutiveDaysSinceFirstLogin = daysSince;
			Achievements.TryUnlocking(Achievements.Type.ConsecutiveDays, this.consecutiveDaysSinceFirstLogin, true);
		
			this.Save();
		} else {
			Reset();
		}

	}

	private void OnApplicationPause(bool paused) {

		if (instance && !paused) {
			this.Check();
		}

	}

}
