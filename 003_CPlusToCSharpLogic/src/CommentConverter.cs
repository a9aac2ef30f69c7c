/// <summary>
/// Final-pass rewrite of a whole-line comment into its C# form.
/// </summary>
internal static class CommentConverter
{
	/// <summary>
	/// Doxygen's C++ comment forms become C# documentation comments: "//!" and the member forms
	/// "//!&lt;" and "///&lt;" become "///". A comment line that ends in a comment of its own
	/// ("// code // note") gives that last comment to trailingComment when none is pending, so the
	/// final pass formats it like any trailing comment. Converter notes are left unchanged.
	/// </summary>
	internal static void ConvertCommentLine(ref string line, ref string trailingComment)
	{
		if (ConversionComments.IsConversionComment(line))
			return;

		string indent = MultiLineStatementLogic.LeadingWhitespace(line);
		string text = line.Substring(indent.Length);
		if (text.StartsWith("//!<") || text.StartsWith("///<"))
			text = "///" + text.Substring(4);
		else if (text.StartsWith("//!"))
			text = "///" + text.Substring(3);

		if (trailingComment.Length == 0 && !text.StartsWith("///"))
		{
			int inner = CodeScanner.FindLineComment(text.Substring(2));
			if (inner > -1)
			{
				string body = text.Substring(2, inner).TrimEnd();
				// Only a commented-out statement keeps its own trailing comment apart.
				if (body.EndsWith(";") || body.EndsWith("{") || body.EndsWith("}") || body.EndsWith(")"))
				{
					trailingComment = text.Substring(2 + inner + 2).Trim();
					text = "//" + body;
				}
			}
		}
		line = indent + text;
	}
}
