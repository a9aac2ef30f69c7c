/// <summary>
/// Comment marker and splitting under the names the final pass uses.
/// </summary>
internal static class CommentHelper
{
	public static string LineCommentPrefix => Comments.LineCommentStart;

	public static void SplitTrailingComment(ref string line, out string comment) => Comments.SplitTrailingComment(ref line, out comment);
}
