/// <summary>
/// Text helpers for the console-input conversion.
/// </summary>
internal static class StringHelperClass
{
	public static string removeWhiteSpace(string text) => TextEdit.RemoveWhitespace(text);

	public static string replaceRange(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	/// <summary>
	/// Forwards to TextEdit.StartsWithCode, as TextHelper.StartsWith, TextHelpers.StartsWithText,
	/// TextOps.StartsWithText and TextSearch.StartsWithOrdinal do, so all five give the same
	/// answer.
	/// </summary>
	public static bool stringStartsWith(string text, string value) => TextEdit.StartsWithCode(text, value);
}
