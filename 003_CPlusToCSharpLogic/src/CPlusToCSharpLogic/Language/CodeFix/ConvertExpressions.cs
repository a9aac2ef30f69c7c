namespace CPlusToCSharpLogic.Language.CodeFix;

/// <summary>
/// Conversion notes for the code-fix methods, imported by "using static".
/// </summary>
internal static class ConvertExpressions
{
	/// <summary>
	/// Appends the comment line of the note to markers (nothing for a note the user switched off).
	/// </summary>
	public static void GetCommentMarkers(ref string markers, ConversionIssue message)
	{
		ConversionComments.GetCommentMarkers(ref markers, message);
	}

	/// <summary>
	/// Queues the note for the current line.
	/// </summary>
	public static void GetCommentMarkers(ConversionIssue message)
	{
		ConversionComments.AddPendingComment(message);
	}
}
