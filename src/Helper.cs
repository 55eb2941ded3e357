using System;
using System.Globalization;

// Number and text formats shared by the panes and the saved data.
public static class Helper
{
	// "n0" with this gives thousands separated by commas and no decimals, e.g. 12345 as "12,345"
	public static readonly NumberFormatInfo numberFormatter = CultureInfo.InvariantCulture.NumberFormat;

	// "3;-1;7" with ';' gives { 3, -1, 7 }; a part that is not a number throws
	public static int[] ParseStringToIntArray(string text, char separator) {
		string[] parts = text.Split(separator);
		int[] result = new int[parts.Length];
		for (int i = 0; i < parts.Length; i++) {
			result[i] = int.Parse(parts[i], CultureInfo.InvariantCulture);
		}
		return result;
	}

	// The reverse of ParseStringToIntArray
	public static string IntArrayToString(int[] array, char separator) {
		string[] parts = new string[array.Length];
		for (int i = 0; i < array.Length; i++) {
			parts[i] = array[i].ToString(CultureInfo.InvariantCulture);
		}
		return string.Join(separator.ToString(), parts);
	}

	// A whole number received as text, in metres: "1234567" shows as "1,234,567m"
	public static string FormatStringAsDistance(string metres) {
		long value;
		if (!long.TryParse(metres, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
			return metres ?? string.Empty;
		}
		return value.ToString("n0", numberFormatter) + "m";
	}

	// A whole number received as text, with thousands separators; other text is shown as it is
	public static string FormatStringAsNumber(string number) {
		long value;
		if (!long.TryParse(number, NumberStyles.Integer, CultureInfo.InvariantCulture, out value)) {
			return number ?? string.Empty;
		}
		return value.ToString("n0", numberFormatter);
	}

	// Hours, minutes and seconds, e.g. 3723 as "1:02:03" and 75 as "0:01:15"
	public static string SecondsToTimeString(long seconds) {
		TimeSpan time = TimeSpan.FromSeconds(seconds);
		return string.Format("{0}:{1:00}:{2:00}", (long)time.TotalHours, time.Minutes, time.Seconds);
	}
}
