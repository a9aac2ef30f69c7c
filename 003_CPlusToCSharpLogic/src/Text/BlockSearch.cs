/// <summary>
/// LineSearch under the name the line converter uses.
/// </summary>
internal static class BlockSearch
{
	public static bool FindLineStartingWith(IReadOnlyList<string> lines, string text, int startIndex, bool nextCodeLineOnly, bool searchFollowingLines, out int lineIndex, string stopAtText = "", bool exactMatch = false) => LineSearch.FindLineStartingWith(lines, text, startIndex, nextCodeLineOnly, searchFollowingLines, out lineIndex, stopAtText, exactMatch);

	public static bool HasBody(string line, List<string> lines, int lineIndex) => LineSearch.HasBody(line, lines, lineIndex);

	public static bool HasBody(string line, List<string> lines, int lineIndex, out int openBraceIndex) => LineSearch.HasBody(line, lines, lineIndex, out openBraceIndex);

	public static int FindBlockEnd(List<string> lines, int startIndex) => LineSearch.FindBlockEnd(lines, startIndex);

	public static void EnsureBracedBody(List<string> lines, int lineIndex) => LineSearch.EnsureBracedBody(lines, lineIndex);

	public static void ConvertMultiStatementLine(ref string line, List<string> lines, int lineIndex) => LineSearch.ConvertMultiStatementLine(ref line, lines, lineIndex);

	public static void ConvertUnion(ref string line, List<string> lines, int lineIndex) => LineSearch.ConvertUnion(ref line, lines, lineIndex);
}
