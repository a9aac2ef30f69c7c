namespace CPlusToCSharpLogic.Conversion;

/// <summary>
/// The line-comment marker and comment splitting for the conversion handlers.
/// </summary>
internal static class CommentsOut
{
	public static string Marker => Comments.LineCommentStart;

	/// <summary>
	/// Splits the trailing comment off line (the marker excluded), as Comments.SplitTrailingComment.
	/// </summary>
	public static void CapturePlusTerminatingNewLine(ref string line, out string comment) => Comments.SplitTrailingComment(ref line, out comment);
}
