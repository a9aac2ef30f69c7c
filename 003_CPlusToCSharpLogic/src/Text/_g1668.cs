/// <summary>
/// LineText under the name the line converter uses.
/// </summary>
internal static class _g1668
{
	public static string _g1682 { get => LineText.CurrentIndentation; set => LineText.CurrentIndentation = value; }

	public static string _g1679(string line) => LineText.Indentation(line);

	public static bool _g1684(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);

	public static bool _g1684(string text, int index, char c, bool skipWhitespace) => LineText.MatchesAt(text, index, c, skipWhitespace);

	public static bool _g1685(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesBefore(text, endIndex, find, skipWhitespace, caseSensitive);

	public static bool _g1685(string text, int endIndex, char c, bool skipWhitespace) => LineText.MatchesBefore(text, endIndex, c, skipWhitespace);

	public static bool Copyright_LorriVik_g1691(string text) => LineText.IsStringLiteral(text);

	public static string Copyright_LorriVik_g1701(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string _g1702(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string _g1703(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	public static List<string> _g1704(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	public static int _g1707(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int _g1707(string text, string find, int startIndex, bool caseSensitive) => LineText.IndexOfCode(text, find, startIndex, caseSensitive);

	public static int _g1709(string text, string name, int startIndex, bool caseSensitive) => LineText.IndexOfNameInCompactText(text, name, startIndex, caseSensitive);

	public static int _g1710(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static void Copyright_LorriVik_g1711(ref string text) => LineText.CollapseSpaces(ref text);

	public static int _g1713(string text, string word, int startIndex, bool caseSensitive) => LineText.LastIndexOfWord(text, word, startIndex, caseSensitive);

	public static int Copyright_LorriVik_g1721(string text, char c) => TextEdit.CountChar(text, c);

	public static char _g1723(string text, int index) => LineText.NextNonSpaceChar(text, index);

	public static char _g1725(string text, int index) => LineText.PreviousNonSpaceChar(text, index);

	public static string _g1733(string line, string oldIndent, string newIndent) => LineText.ReplaceIndentation(line, oldIndent, newIndent);

	public static string _g1735(string line, int count) => LineText.Outdent(line, count);
}
