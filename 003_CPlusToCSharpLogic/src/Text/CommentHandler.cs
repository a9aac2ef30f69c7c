/// <summary>
/// Comment markers and splitting under the names the method header converter uses.
/// </summary>
internal static class CommentHandler
{
	public static string CommentPrefix => Comments.LineCommentStart;

	public static string LineCommentPrefix => Comments.SourceLineComment;

	public static string DirectivePrefix => Comments.DirectivePrefix;

	public static void SplitComment(ref string line, out string comment) => Comments.SplitTrailingComment(ref line, out comment);

	public static void StripTrailingComment(ref string line, out string comment) => Comments.SplitTrailingComment(ref line, out comment);
}
