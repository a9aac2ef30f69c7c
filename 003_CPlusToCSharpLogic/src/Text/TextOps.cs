/// <summary>
/// Text helpers under the names the declaration converter uses.
/// </summary>
internal static class TextOps
{
	public static bool EndsWithText(string text, string value) => TextEdit.EndsWithCode(text, value);

	public static int IndexOfText(string text, string value) => TextEdit.IndexOfText(text, value);

	public static int IndexOfText(string text, string value, int startIndex) => TextEdit.IndexOfText(text, value, startIndex);

	public static string RemoveWhitespace(string text) => TextEdit.RemoveWhitespace(text);

	/// <summary>
	/// The only wrapper for TextEdit.ReplaceCharAt; it returns the result instead of taking the
	/// text by ref.
	/// </summary>
	public static string ReplaceCharAt(string text, int index, char c) => TextEdit.ReplaceCharAt(text, index, c);

	/// <summary>
	/// Passes start and length unchanged to TextEdit.ReplaceRange, which TextHelper, TextHelpers,
	/// TextSearch and StringHelperClass also reach.
	/// </summary>
	public static string ReplaceRange(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static bool StartsWithText(string text, string value) => TextEdit.StartsWithCode(text, value);
}
