/// <summary>
/// Text helpers under the names the method header converter uses.
/// </summary>
internal static class TextUtilities
{
	/// <summary>
	/// Indentation of the line being converted.
	/// </summary>
	public static string CurrentIndentation => LineText.CurrentIndentation;

	/// <summary>
	/// Same forward to TextEdit.CharAt as StringHelpers.GetCharAtIndex.
	/// </summary>
	public static char CharAt(string text, int index) => TextEdit.CharAt(text, index);

	public static void CollapseSpaces(ref string text) => LineText.CollapseSpaces(ref text);

	public static int CountChar(string text, char c) => TextEdit.CountChar(text, c);

	/// <summary>
	/// Uses the TextEdit.CountChar overload that takes a start index; CountChar above counts over
	/// the whole text through the two-argument overload.
	/// </summary>
	public static int CountCharsFrom(string text, char c, int startIndex) => TextEdit.CountChar(text, c, startIndex);

	/// <summary>
	/// Counts a string through TextEdit.CountOccurrences, where the two CountChar wrappers count a
	/// single char.
	/// </summary>
	public static int CountOccurrences(string text, string value) => TextEdit.CountOccurrences(text, value);

	/// <summary>
	/// Forwards to LineText.IndexOfWord, like the IndexOfWord wrappers in StringUtil, StringUtility
	/// and TextSearch.
	/// </summary>
	public static int FindWholeWord(string text, string word, int startIndex, bool caseSensitive) => LineText.IndexOfWord(text, word, startIndex, caseSensitive);

	public static string GetLeadingWhitespace(string line) => LineText.Indentation(line);

	/// <summary>
	/// Both IndexOfUnquoted overloads reach LineText.IndexOfCode; the char form has no case flag.
	/// </summary>
	public static int IndexOfUnquoted(string text, char c, int startIndex) => LineText.IndexOfCode(text, c, startIndex);

	public static int IndexOfUnquoted(string text, string find, int startIndex, bool caseSensitive) => LineText.IndexOfCode(text, find, startIndex, caseSensitive);

	/// <summary>
	/// The only wrapper for LineText.LastIndexOfWord, the backward counterpart of the IndexOfWord
	/// call FindWholeWord makes.
	/// </summary>
	public static int LastIndexOfWholeWord(string text, string word, int startIndex, bool caseSensitive) => LineText.LastIndexOfWord(text, word, startIndex, caseSensitive);

	/// <summary>
	/// Takes the text by ref, so the edit at the given index lands in the caller's variable.
	/// </summary>
	public static void RemoveSpaceAt(ref string text, int index) => LineText.RemoveSpaceAt(ref text, index);

	public static string Repeat(int count, string text) => TextEdit.Repeat(count, text);

	/// <summary>
	/// ReplaceText goes to LineText.ReplaceText while ReplaceWholeWord below goes to
	/// LineText.ReplaceWord; the argument lists match, so the caller chooses the behaviour by which
	/// method it calls.
	/// </summary>
	public static string ReplaceText(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceText(text, find, replacement, replaceAll, caseSensitive);

	public static string ReplaceWholeWord(string text, string find, string replacement, bool replaceAll, bool caseSensitive) => LineText.ReplaceWord(text, find, replacement, replaceAll, caseSensitive);

	/// <summary>
	/// Forwards removeEmptyEntries to LineText.SplitOutsideBrackets, like StringUtil.SplitTopLevel.
	/// </summary>
	public static List<string> SplitTopLevel(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	public static bool StartsWithWord(string text, int index, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesAt(text, index, find, skipWhitespace, caseSensitive);
}
