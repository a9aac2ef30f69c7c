/// <summary>
/// Text helpers for the console-input conversion.
/// </summary>
internal static class StringUtils
{
	/// <summary>
	/// This overload and the next both reach LineText.IndexOfCode, which
	/// TextHelper.IndexOfOutsideStrings and TextUtilities.IndexOfUnquoted also use; the char form
	/// takes no case flag.
	/// </summary>
	public static int findFirstInString(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int findFirstInString(string text, string find, int startIndex, bool caseSensitive) => LineText.IndexOfCode(text, find, startIndex, caseSensitive);

	public static int findFirstWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static string getIndentation(string line) => LineText.Indentation(line);

	/// <summary>
	/// replace and replaceFirst below make the identical call to LineText.ReplaceWord, replaceAll
	/// included, so they differ only in name.
	/// </summary>
	public static string replace(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	public static string replaceFirst(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	/// <summary>
	/// Passes removeEmptyEntries to LineText.SplitOutsideBrackets unchanged.
	/// </summary>
	public static List<string> splitStringUsingCharDelimiter(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	/// <summary>
	/// Forwards to LineText.MatchesAt with skipWhitespace and caseSensitive unchanged, like
	/// StringUtility.IsWordAt.
	/// </summary>
	public static bool wordOrientedEqual(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
}
