/// <summary>
/// Text helpers under the names the C# builder and the lambda token logic use.
/// </summary>
internal static class TextHelper
{
	/// <summary>
	/// Forwards to TextEdit.EndsWithCode, like TextOps.EndsWithText and TextSearch.EndsWithOrdinal.
	/// </summary>
	public static bool EndsWith(string text, string value) => TextEdit.EndsWithCode(text, value);

	public static string GetIndent(string line) => LineText.Indentation(line);

	/// <summary>
	/// Both IndexOf overloads reach TextEdit.IndexOfText; IndexOfOutsideStrings below goes to
	/// LineText.IndexOfCode instead and also takes a case flag.
	/// </summary>
	public static int IndexOf(string text, string value) => TextEdit.IndexOfText(text, value);

	public static int IndexOf(string text, string value, int startIndex) => TextEdit.IndexOfText(text, value, startIndex);

	public static int IndexOfOutsideStrings(string text, string find, int startIndex, bool caseSensitive) => LineText.IndexOfCode(text, find, startIndex, caseSensitive);

	/// <summary>
	/// The two IsAt overloads mirror the two LineText.MatchesAt overloads: the char form has no
	/// case flag.
	/// </summary>
	public static bool IsAt(string text, int index, char c, bool skipWhitespace) => LineText.MatchesAt(text, index, c, skipWhitespace);

	public static bool IsAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

	public static char NextNonSpaceChar(string text, int index) => LineText.NextNonSpaceChar(text, index);

	/// <summary>
	/// Same ref call as StringUtility.CollapseWhiteSpace and TextUtilities.CollapseSpaces; the
	/// caller's string variable is replaced.
	/// </summary>
	public static void NormalizeSpacing(ref string text) => LineText.CollapseSpaces(ref text);

	public static string RemoveWhitespace(string text) => TextEdit.RemoveWhitespace(text);

	/// <summary>
	/// Start and length go to TextEdit.ReplaceRange unchanged, as in every other ReplaceRange or
	/// ReplaceAt wrapper.
	/// </summary>
	public static string ReplaceRange(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static List<string> SplitLines(string text) => LineText.SplitLines(text);

	/// <summary>
	/// Forwards removeEmptyEntries; StringHelpers.Split is the only wrapper here that omits it.
	/// </summary>
	public static List<string> SplitOutsideBrackets(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	public static bool StartsWith(string text, string value) => TextEdit.StartsWithCode(text, value);
}
