/// <summary>
/// Plain text tests under the names the source-info pass uses.
/// </summary>
internal static class TextUtil
{
	public static bool EndsWithText(string text, string value) => TextEdit.EndsWithCode(text, value);

	public static int IndexOfText(string text, string value) => TextEdit.IndexOfText(text, value);

	public static string RemoveWhitespace(string text) => TextEdit.RemoveWhitespace(text);

	public static bool StartsWithText(string text, string value) => TextEdit.StartsWithCode(text, value);
}
