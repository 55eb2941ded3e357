using System.Text;

public static class StringExtensions
{
	// Wraps the text at spaces so that no line is longer than lineLength characters (a single
	// word that is longer gets a line of its own). With keepLineBreaks the text's own line
	// breaks stay and each line is wrapped on its own; without it they count as spaces and the
	// whole text is wrapped anew.
	public static string FitIn(this string text, int lineLength, bool keepLineBreaks = true) {
		if (text == null) {
			return text;
		}
		string[] paragraphs = keepLineBreaks ? text.Split('\n') : new string[] { text.Replace('\n', ' ') };
		StringBuilder result = new StringBuilder();
		for (int i = 0; i < paragraphs.Length; i++) {
			if (i > 0) {
				result.Append('\n');
			}
			int lineStart = result.Length;
			foreach (string word in paragraphs[i].Split(' ')) {
				if (word.Length == 0) {
					continue;
				}
				if (result.Length > lineStart) {
					if (result.Length - lineStart + 1 + word.Length > lineLength) {
						result.Append('\n');
						lineStart = result.Length;
					}
					else {
						result.Append(' ');
					}
				}
				result.Append(word);
			}
		}
		return result.ToString();
	}

	// Cuts the text to at most maxLength characters
	public static string ShortenTo(this string text, int maxLength) {
		if (text == null || text.Length <= maxLength) {
			return text;
		}
		return text.Substring(0, maxLength);
	}
}
