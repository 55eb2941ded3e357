using System.Text;

public static class StringBuilderExtensions
{
	// Drops the last character (a trailing separator); an empty builder stays empty
	public static void RemoveLast(this StringBuilder sb) {
		if (sb.Length > 0) {
			sb.Length--;
		}
	}
}
