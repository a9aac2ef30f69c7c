/// <summary>
/// TextEdit under the name the line converter uses.
/// </summary>
internal static class TextEditHelpers
{
	public static bool EqualsIgnoreCase(string a, string b) => TextEdit.EqualsIgnoreCase(a, b);

	public static string RemoveWhitespace(string text) => TextEdit.RemoveWhitespace(text);

	public static string ReplaceRange(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static string ReplaceRange(string text, int start, int length, char replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static bool StartsWithCode(string text, string value) => TextEdit.StartsWithCode(text, value);

	public static bool EndsWithCode(string text, string value) => TextEdit.EndsWithCode(text, value);

	public static int IndexOfText(string text, string value) => TextEdit.IndexOfText(text, value);

	public static int IndexOfText(string text, string value, int startIndex) => TextEdit.IndexOfText(text, value, startIndex);

	public static int LastIndexOfWord(string text, string value, int startIndex) => TextEdit.LastIndexOfWord(text, value, startIndex);
}
