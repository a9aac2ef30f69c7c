/// <summary>
/// Line text helpers under the names the declaration converter uses.
/// </summary>
internal static class CodeText
{
	/// <summary>
	/// Indentation of the line being converted.
	/// </summary>
	public static string Indent => LineText.CurrentIndentation;

	/// <summary>
	/// Every member forwards its arguments, in the same order, to a helper that often has a
	/// different name. Counting and Repeat go to TextEdit, IsSimpleArgumentList goes to
	/// Expressions, and the rest go to LineText. Results, including those for no match, are
	/// whatever those helpers return.
	/// </summary>
	public static int CountChar(string text, char c, int startIndex) => TextEdit.CountChar(text, c, startIndex);

	public static int CountOccurrences(string text, string value) => TextEdit.CountOccurrences(text, value);

	public static string GetIndentation(string line) => LineText.Indentation(line);

	public static int IndexOfCode(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static bool IsSimpleArgumentList(string arguments) => Expressions.IsSimpleArgumentList(arguments);

	public static char NextNonSpace(string text, int index) => LineText.NextNonSpaceChar(text, index);

	public static char PreviousNonSpace(string text, int index) => LineText.PreviousNonSpaceChar(text, index);

	/// <summary>
	/// The count comes before the text, in the same order TextEdit.Repeat takes them.
	/// </summary>
	public static string Repeat(int count, string text) => TextEdit.Repeat(count, text);

	/// <summary>
	/// ReplaceText and ReplaceWord go to the matching LineText methods with the same flags.
	/// </summary>
	public static string ReplaceText(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string ReplaceWord(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	/// <summary>
	/// The top-level split is LineText.SplitOutsideBrackets under another name.
	/// </summary>
	public static List<string> SplitTopLevel(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	/// <summary>
	/// The char overload has no case flag; the string overload below adds one, and both map to
	/// LineText.MatchesAt overloads.
	/// </summary>
	public static bool StartsWithAt(string text, int index, char c, bool skipWhitespace) => LineText.MatchesAt(text, index, c, skipWhitespace);

	public static bool StartsWithAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
}
