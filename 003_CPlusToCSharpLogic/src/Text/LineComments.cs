/// <summary>
/// Comments under the name the line converter uses.
/// </summary>
internal static class LineComments
{
	public static string LineCommentStart => Comments.LineCommentStart;

	public static string SourceLineComment => Comments.SourceLineComment;

	public static void SplitTrailingComment(ref string line, out string comment) => Comments.SplitTrailingComment(ref line, out comment);

	public static string CommentOut(string line) => Comments.CommentOut(line);
}
