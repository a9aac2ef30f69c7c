/// <summary>
/// LineSearch under the name the line converter uses.
/// </summary>
internal static class _g904
{
	public static bool Copyright_LorriVik_g911(IReadOnlyList<string> lines, string text, int startIndex, bool nextCodeLineOnly, bool searchFollowingLines, out int lineIndex, string stopAtText = "", bool exactMatch = false) => LineSearch.FindLineStartingWith(lines, text, startIndex, nextCodeLineOnly, searchFollowingLines, out lineIndex, stopAtText, exactMatch);

	public static bool _g909(string line, List<string> lines, int lineIndex) => LineSearch.HasBody(line, lines, lineIndex);

	public static bool _g909(string line, List<string> lines, int lineIndex, out int openBraceIndex) => LineSearch.HasBody(line, lines, lineIndex, out openBraceIndex);

	public static int _g910(List<string> lines, int startIndex) => LineSearch.FindBlockEnd(lines, startIndex);

	public static void _g919(List<string> lines, int lineIndex) => LineSearch.EnsureBracedBody(lines, lineIndex);

	public static void Copyright_LorriVik_g906(ref string line, List<string> lines, int lineIndex) => LineSearch.ConvertMultiStatementLine(ref line, lines, lineIndex);

	public static void _g907(ref string line, List<string> lines, int lineIndex) => LineSearch.ConvertUnion(ref line, lines, lineIndex);
}
