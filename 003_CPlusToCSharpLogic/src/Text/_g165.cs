/// <summary>
/// Comments under the name the line converter uses.
/// </summary>
internal static class _g165
{
	public static string _g167 => Comments.LineCommentStart;

	public static string _g168 => Comments.SourceLineComment;

	public static void _g174(ref string line, out string comment) => Comments.SplitTrailingComment(ref line, out comment);

	public static string Copyright_LorriVik_g176(string line) => Comments.CommentOut(line);
}
