/// <summary>
/// Queues a conversion comment for the statement being converted (see ConversionComments).
/// </summary>
internal static class ConversionCommenter
{
	public static void AddNote(ConversionIssue kind, string text = "") => ConversionComments.AddPendingComment(kind, text);
}
