/// <summary>
/// Text helpers for the STL algorithm handlers and the console-input conversion.
/// </summary>
internal static class Strings
{
	public static bool CharsAtSequenceMatch(string text, int endIndex, string find, bool skipWhitespace, bool caseSensitive) => LineText.MatchesBefore(text, endIndex, find, skipWhitespace, caseSensitive);

	public static List<string> SplitExecludingEnclosed(string text, char separator, bool removeEmptyEntries) => LineText.SplitOutsideBrackets(text, separator, removeEmptyEntries);

	public static string getStartingWord(string text, int index) => Identifiers.QualifiedNameAt(text, index);

	public static string getStringBefore(string text, int index) => Identifiers.WordBefore(text, index);

	public static string getWordAt(string text, int index) => Identifiers.ReadIdentifier(text, index);

	/// <summary>
	/// True when the name at index is qualified by :: or '.'; separatorIndex is that separator.
	/// </summary>
	public static bool wordOrientedContainsPreviousVariable(string text, int index, out int separatorIndex) => Identifiers.IsScopeQualified(text, index, out separatorIndex);
}
