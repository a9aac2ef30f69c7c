/// <summary>
/// Text helpers under the names the final pass and the variable conversion use.
/// </summary>
internal static class TextSearch
{
	/// <summary>
	/// The Ordinal wrappers forward to the same TextEdit methods as TextHelper's, so they compare
	/// text exactly as TextEdit does.
	/// </summary>
	public static bool EndsWithOrdinal(string text, string value) => TextEdit.EndsWithCode(text, value);

	public static bool StartsWithOrdinal(string text, string value) => TextEdit.StartsWithCode(text, value);

	/// <summary>
	/// The two IndexOfOrdinal overloads mirror TextOps.IndexOfText: both reach
	/// TextEdit.IndexOfText, with or without a start index.
	/// </summary>
	public static int IndexOfOrdinal(string text, string value) => TextEdit.IndexOfText(text, value);

	public static int IndexOfOrdinal(string text, string value, int startIndex) => TextEdit.IndexOfText(text, value, startIndex);

	/// <summary>
	/// IndexOfIdentifier and IndexOfWord make the same call to LineText.IndexOfWord with identical
	/// arguments.
	/// </summary>
	public static int IndexOfIdentifier(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	/// <summary>
	/// Forwards to the string overload of LineText.MatchesAt, with both flags passed through
	/// unchanged.
	/// </summary>
	public static bool IsIdentifierAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

	public static string ReplaceRange(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);
}
