/// <summary>
/// Records the places where the converted code needs a manual fix.
/// </summary>
internal static class Statistics
{
	/// <summary>
	/// Records that the line being converted needs a manual fix: the matching note is queued and
	/// written above the converted line.
	/// </summary>
	public static void RecordManualActionNeeded(CommentKind issue) => ConversionComments.AddPendingComment(issue);
}
