/// <summary>
/// Text helpers under the names the C# builder and the final pass use. Where a bool is named
/// ignoreCase, true makes the match case-insensitive.
/// </summary>
internal static class StringHelper
{
	public static int CountChar(string text, char c) => TextEdit.CountChar(text, c);

	public static int CountOccurrences(string text, string value) => TextEdit.CountOccurrences(text, value);

	public static int FindClosingQuote(string text, int openQuoteIndex) => LineText.FindClosingQuote(text, openQuoteIndex);

	public static char FirstNonWhiteSpaceCharAt(string text, int index) => LineText.NextNonSpaceChar(text, index);

	public static string GetLeadingWhitespace(string line) => LineText.Indentation(line);

	public static int IndexOfOutsideLiterals(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int IndexOfStringStart(string text, char quote, int startIndex) => LineText.IndexOfStringStart(text, quote, startIndex);

	public static int IndexOfWord(string text, string word, int startIndex, bool ignoreCase) => LineText.IndexOfWord(text, word, startIndex, !ignoreCase);

	public static bool IsStringLiteral(string text) => LineText.IsStringLiteral(text);

	public static char NextNonWhitespaceChar(string text, int index) => LineText.NextNonSpaceChar(text, index);

	public static string NormalizeLine(string line) => LineText.NormalizeLine(line);

	public static string Repeat(int count, string text) => TextEdit.Repeat(count, text);

	public static string Replace(string text, int start, int length, string replacement) => TextEdit.ReplaceRange(text, start, length, replacement);

	public static string ReplaceText(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string ReplaceWholeWord(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	public static string ReplaceWord(string text, string find, string replacement, bool replaceAll, bool ignoreCase) => LineText.ReplaceWord(text, find, replacement, replaceAll, !ignoreCase);

	public static List<string> SplitLines(string text) => LineText.SplitLines(text);

	public static List<string> SplitTopLevel(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	/// <summary>
	/// True when the text from index, after its leading whitespace, starts with c.
	/// </summary>
	public static bool StartsWith(string text, int index, char c) => LineText.MatchesAt(text, index, c);

	/// <summary>
	/// True when the text from index, after its leading whitespace, starts with the word find.
	/// </summary>
	public static bool StartsWith(string text, int index, string find, bool ignoreCase) => LineText.MatchesAt(text, index, find, true, !ignoreCase);

	public static bool StartsWithText(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
}
