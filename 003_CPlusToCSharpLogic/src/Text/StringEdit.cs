/// <summary>
/// Text edits for the lambda token logic.
/// </summary>
internal static class StringEdit
{
	/// <summary>
	/// Plain backwards search (not word-bounded).
	/// </summary>
	public static int LastIndexOfWord(string text, string value, int startIndex) => TextEdit.LastIndexOfWord(text, value, startIndex);

	public static string ReplaceRange(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);
}
