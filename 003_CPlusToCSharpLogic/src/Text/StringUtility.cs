/// <summary>
/// Text helpers under the names the expression utility uses.
/// </summary>
internal static class StringUtility
{
	/// <summary>
	/// Takes the text by ref and passes it by ref to LineText.CollapseSpaces, so the caller's
	/// variable receives the result and nothing is returned.
	/// </summary>
	public static void CollapseWhiteSpace(ref string text) => LineText.CollapseSpaces(ref text);

	public static string GetLeadingWhiteSpace(string line) => LineText.Indentation(line);

	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	/// <summary>
	/// Forwards to the string overload of LineText.MatchesAt, the same call
	/// StringUtilities.StartsWithAt and TextSearch.IsIdentifierAt make.
	/// </summary>
	public static bool IsWordAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

	/// <summary>
	/// Same call as StringUtilities.GetNextNonWhitespaceChar and TextHelper.NextNonSpaceChar.
	/// </summary>
	public static char NextNonWhiteSpaceChar(string text, int index) => LineText.NextNonSpaceChar(text, index);

	public static string ReplaceFirstOccurrence(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	/// <summary>
	/// Qualified-name counterpart of ReplaceFirstOccurrence above: LineText.ReplaceQualifiedName
	/// gets the same five arguments in the same order.
	/// </summary>
	public static string ReplaceQualifiedName(string text, string name, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceQualifiedName(text, name, replacement, replaceAll, caseSensitive);

	/// <summary>
	/// Keeps the removeEmptyEntries flag and passes it to LineText.SplitOutsideBrackets like the
	/// other three-argument split wrappers.
	/// </summary>
	public static List<string> SplitIntoExpressions(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);
}
