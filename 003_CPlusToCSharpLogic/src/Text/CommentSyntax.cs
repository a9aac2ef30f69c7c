/// <summary>
/// The line-comment marker of the generated code.
/// </summary>
internal static class CommentSyntax
{
	public static string LineComment => Comments.LineCommentStart;
}
