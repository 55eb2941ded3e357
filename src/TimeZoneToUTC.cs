using System;

public static class TimeZoneToUTC
{
	// Turns a Central European wall-clock time into UTC: one hour behind in winter (CET), two
	// in summer (CEST, from the last Sunday of March to the last Sunday of October, switching
	// at 01:00 UTC).
	public static DateTime CETtoUTC(DateTime cet) {
		DateTime utc = DateTime.SpecifyKind(cet.AddHours(-1), DateTimeKind.Utc);
		DateTime summerStart = LastSunday(cet.Year, 3).AddHours(1);
		DateTime summerEnd = LastSunday(cet.Year, 10).AddHours(1);
		if (utc >= summerStart && utc.AddHours(-1) < summerEnd) {
			utc = utc.AddHours(-1);
		}
		return utc;
	}

	static DateTime LastSunday(int year, int month) {
		DateTime day = new DateTime(year, month, DateTime.DaysInMonth(year, month), 0, 0, 0, DateTimeKind.Utc);
		return day.AddDays(-(int)day.DayOfWeek);
	}
}
