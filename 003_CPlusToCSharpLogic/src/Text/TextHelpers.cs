/// <summary>
/// Text helpers under the names the value qualifier uses.
/// </summary>
internal static class TextHelpers
{
	public static int IndexOfText(string text, string value, int startIndex) => TextEdit.IndexOfText(text, value, startIndex);

	/// <summary>
	/// Forwards to TextEdit.LastIndexOfWord with the start index; no other wrapper in these files
	/// reaches that method.
	/// </summary>
	public static int LastIndexOfText(string text, string value, int startIndex) => TextEdit.LastIndexOfWord(text, value, startIndex);

	public static string RemoveWhitespace(string text) => TextEdit.RemoveWhitespace(text);

	/// <summary>
	/// Same call as TextHelper.ReplaceRange under another name; start and length select the span
	/// that is replaced.
	/// </summary>
	public static string ReplaceAt(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static bool StartsWithText(string text, string value) => TextEdit.StartsWithCode(text, value);
}
