/// <summary>
/// Text helpers under the names the source-info pass uses.
/// </summary>
internal static class StringUtil
{
	/// <summary>
	/// Reads and writes the one static LineText.CurrentIndentation, so a value set here is what
	/// TextUtilities.CurrentIndentation, which has no setter, returns afterwards.
	/// </summary>
	public static string CurrentIndentation { get => LineText.CurrentIndentation; set => LineText.CurrentIndentation = value; }

	/// <summary>
	/// The last non-whitespace character at or before index.
	/// </summary>
	public static char CharBefore(string text, int index) => LineText.PreviousNonSpaceChar(text, index);

	/// <summary>
	/// Counts over the whole text; TextUtilities.CountCharsFrom reaches the overload of
	/// TextEdit.CountChar that also takes a start index.
	/// </summary>
	public static int CountOf(string text, char c) => TextEdit.CountChar(text, c);

	public static string GetIndentation(string line) => LineText.Indentation(line);

	/// <summary>
	/// Identical to IndexOfWord below: both pass the same four arguments to LineText.IndexOfWord.
	/// </summary>
	public static int IndexOfKeyword(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static List<string> SplitLines(string text) => LineText.SplitLines(text);

	/// <summary>
	/// Passes removeEmptyEntries through to LineText.SplitOutsideBrackets unchanged, as
	/// StringUtilities, StringUtility, StringUtils, TextHelper and TextUtilities do.
	/// </summary>
	public static List<string> SplitTopLevel(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	/// <summary>
	/// Uses the char overload of LineText.MatchesAt, which takes no case flag; the string overload
	/// below adds caseSensitive.
	/// </summary>
	public static bool StartsWithAt(string text, int index, char c, bool skipWhitespace) => LineText.MatchesAt(text, index, c, skipWhitespace);

	public static bool StartsWithAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
}
