/// <summary>
/// State kept for one source line.
/// </summary>
internal static class LineState
{
	/// <summary>
	/// Called before each source line of a scan: notes raised while the previous line was scanned
	/// (name conflicts found while registering, for example) are dropped, so they cannot be written
	/// above an unrelated statement later.
	/// </summary>
	public static void Reset()
	{
		ConversionComments.ClearPendingComments();
	}
}
