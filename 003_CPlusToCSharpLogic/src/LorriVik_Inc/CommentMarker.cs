namespace LorriVik_Inc
{
	internal static class CommentMarker
	{
		/// <summary>
		/// Put in front of a line that has no equivalent and is kept only as a comment. It is the
		/// line comment prefix, so later passes treat the line as a comment.
		/// </summary>
		public const string UNSUPPORTED_LINE = "//";
	}
}
