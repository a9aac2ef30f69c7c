/// <summary>
/// Token searches and edits for the qualified-name logic.
/// </summary>
internal static class Token
{
	public static int IndexOf(string text, string value) => TextEdit.IndexOfText(text, value);

	public static int LastIndexOf(string text, string value, int startIndex) => TextEdit.LastIndexOfWord(text, value, startIndex);

	public static string ReplaceKeyword(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);
}
