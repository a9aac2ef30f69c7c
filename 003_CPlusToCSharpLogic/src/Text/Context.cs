/// <summary>
/// Line navigation under the names the STL algorithm handlers use.
/// </summary>
internal static class Context
{
	/// <summary>
	/// Each member is a renamed pass-through to LineSearch. This one is HasBody, and the rest map
	/// to FindLineStartingWith, FindBlockEnd and NextCodeLine.
	/// </summary>
	public static bool IsAtLanguageConstructOpenBrace(string line, List<string> lines, int lineIndex) => LineSearch.HasBody(line, lines, lineIndex);

	/// <summary>
	/// The out lineIndex is whatever FindLineStartingWith sets; this wrapper adds no checks of its
	/// own.
	/// </summary>
	public static bool SafeSearchForFirstCharOnLaterLine(List<string> lines, string text, int startIndex, bool nextCodeLineOnly, bool searchFollowingLines, out int lineIndex) => LineSearch.FindLineStartingWith(lines, text, startIndex, nextCodeLineOnly, searchFollowingLines, out lineIndex);

	public static int BodyCloseBraceLineIndex(List<string> lines, int startIndex) => LineSearch.FindBlockEnd(lines, startIndex);

	public static int BeginningOfNextLine(List<string> lines, int startIndex, bool skipComments) => LineSearch.NextCodeLine(lines, startIndex, skipComments);
}
