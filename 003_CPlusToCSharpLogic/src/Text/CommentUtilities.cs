/// <summary>
/// Comment helpers under the names the code-fix methods use.
/// </summary>
internal static class CommentUtilities
{
	public static string CommentStart => Comments.LineCommentStart;

	/// <summary>
	/// Removes the leading whitespace of text and hands it back.
	/// </summary>
	public static void GetLeadingWhitespace(ref string text, out string whitespace) => LineText.SplitLeadingWhitespace(ref text, out whitespace);
}
