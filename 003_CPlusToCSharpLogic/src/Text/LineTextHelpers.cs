/// <summary>
/// LineText under the name the line converter uses.
/// </summary>
internal static class LineTextHelpers
{
	public static string CurrentIndentation { get => LineText.CurrentIndentation; set => LineText.CurrentIndentation = value; }

	public static string Indentation(string line) => LineText.Indentation(line);

	public static bool MatchesAt(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

	public static bool MatchesAt(string text, int index, char c, bool skipWhitespace) => LineText.MatchesAt(text, index, c, skipWhitespace);

	public static bool MatchesBefore(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesBefore(text, endIndex, find, skipWhitespace, caseSensitive);

	public static bool MatchesBefore(string text, int endIndex, char c, bool skipWhitespace) => LineText.MatchesBefore(text, endIndex, c, skipWhitespace);

	public static bool IsStringLiteral(string text) => LineText.IsStringLiteral(text);

	public static string ReplaceText(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string ReplaceInPath(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string ReplaceWord(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	public static List<string> SplitOutsideBrackets(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	public static int IndexOfCode(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int IndexOfCode(string text, string find, int startIndex, bool caseSensitive) => LineText.IndexOfCode(text, find, startIndex, caseSensitive);

	public static int IndexOfNameInCompactText(string text, string name, int startIndex, bool caseSensitive) => LineText.IndexOfNameInCompactText(text, name, startIndex, caseSensitive);

	public static int IndexOfWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static void CollapseSpaces(ref string text) => LineText.CollapseSpaces(ref text);

	public static int LastIndexOfWord(string text, string word, int startIndex, bool caseSensitive) => LineText.LastIndexOfWord(text, word, startIndex, caseSensitive);

	public static int CountChar(string text, char c) => TextEdit.CountChar(text, c);

	public static char NextNonSpaceChar(string text, int index) => LineText.NextNonSpaceChar(text, index);

	public static char PreviousNonSpaceChar(string text, int index) => LineText.PreviousNonSpaceChar(text, index);

	public static string ReplaceIndentation(string line, string oldIndent, string newIndent) => LineText.ReplaceIndentation(line, oldIndent, newIndent);

	public static string Outdent(string line, int count) => LineText.Outdent(line, count);
}
