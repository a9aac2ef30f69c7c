/// <summary>
/// Text helpers under the names the code-fix and qualified-name logic use.
/// </summary>
internal static class StringUtilities
{
	/// <summary>
	/// Forwards to LineText.MatchesBefore with an end index, the counterpart of StartsWithAt below,
	/// which calls MatchesAt with a start index.
	/// </summary>
	public static bool EndsWithAt(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesBefore(text, endIndex, find, skipWhitespace, caseSensitive);

	/// <summary>
	/// Same call to LineText.Indentation as StringUtil.GetIndentation,
	/// StringUtility.GetLeadingWhiteSpace, StringUtils.getIndentation, TextHelper.GetIndent and
	/// TextUtilities.GetLeadingWhitespace.
	/// </summary>
	public static string GetIndentation(string line) => LineText.Indentation(line);

	public static char GetNextNonWhitespaceChar(string text, int index) => LineText.NextNonSpaceChar(text, index);

	/// <summary>
	/// Takes a count of levels rather than a line and passes it to LineText.Indent; GetIndentation
	/// above instead hands a line to LineText.Indentation.
	/// </summary>
	public static string GetTabs(int levels) => LineText.Indent(levels);

	/// <summary>
	/// Uses LineText.IndexOfQualifiedName instead of IndexOfWord, which IndexOfWholeWord below
	/// calls with the same argument list.
	/// </summary>
	public static int IndexOfQualifiedName(string text, string name, int startIndex, bool caseSensitive) => LineText.IndexOfQualifiedName(text, name, startIndex, caseSensitive);

	public static int IndexOfWholeWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	/// <summary>
	/// The replaceAll argument goes to LineText.ReplaceWord unchanged; this wrapper sets no value
	/// of its own for it.
	/// </summary>
	public static string ReplaceFirst(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	/// <summary>
	/// Same as StringUtil.SplitLines and TextHelper.SplitLines: all three reach
	/// LineText.SplitLines.
	/// </summary>
	public static List<string> SplitContentIntoLines(string text) => LineText.SplitLines(text);

	public static List<string> SplitOutsideBrackets(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	public static bool StartsWithAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
}
