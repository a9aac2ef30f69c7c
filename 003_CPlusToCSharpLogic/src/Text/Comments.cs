/// <summary>
/// Comment markers and the splitting of comments off code lines.
/// </summary>
internal static class Comments
{
	/// <summary>
	/// Line-comment marker of the generated code.
	/// </summary>
	public static string LineCommentStart => "//";

	/// <summary>
	/// Line-comment marker of the C++ source (marks "//Dorbevo Process Only Start/End" lines and
	/// whole-comment source lines).
	/// </summary>
	public static string SourceLineComment => "//";

	/// <summary>
	/// Prefix of preprocessor directives (#if, #elif, #else, #endif, ...).
	/// </summary>
	public static string DirectivePrefix => "#";

	/// <summary>
	/// Splits the first // outside literals off line: line keeps the code before it (trailing
	/// whitespace trimmed), comment gets the text after the marker ("" if the line has none).
	/// </summary>
	public static void SplitTrailingComment(ref string line, out string comment)
	{
		comment = "";
		if (string.IsNullOrEmpty(line))
		{
			return;
		}
		int marker = IndexOfLineComment(line);
		if (marker < 0)
		{
			return;
		}
		comment = line.Substring(marker + LineCommentStart.Length);
		line = line.Substring(0, marker).TrimEnd();
	}

	public static void RemoveTrailingComment(ref string line, out string comment)
	{
		SplitTrailingComment(ref line, out comment);
	}

	/// <summary>
	/// Index of the first // that is outside string and character literals; -1 if none.
	/// </summary>
	public static int IndexOfLineComment(string line)
	{
		bool[] mask = LineText.NonCodeMask(line, false);
		for (int i = 0; i + 1 < line.Length; i++)
		{
			if (line[i] == '/' && line[i + 1] == '/' && !mask[i])
			{
				return i;
			}
			if (line[i] == '/' && line[i + 1] == '*' && !mask[i])
			{
				// a // inside a block comment starts no line comment
				int end = line.IndexOf("*/", i + 2, StringComparison.Ordinal);
				if (end < 0)
				{
					return -1;
				}
				i = end + 1;
			}
		}
		return -1;
	}

	/// <summary>
	/// The line commented out: indentation + "//" + the rest.
	/// </summary>
	public static string CommentOut(string line)
	{
		if (line == null)
		{
			return LineCommentStart;
		}
		return LineText.Indentation(line) + LineCommentStart + line.TrimStart();
	}

	/// <summary>
	/// Separates "/*a*/ x /*b*/" into the name "x" and the comments before ("/*a*/") and after
	/// ("/*b*/"); an absent comment gives "".
	/// </summary>
	public static void SplitComments(string text, out string name, out string commentStart, out string commentEnd)
	{
		commentStart = "";
		commentEnd = "";
		name = text ?? "";
		string rest = name.Trim();
		if (rest.StartsWith("/*", StringComparison.Ordinal))
		{
			int end = rest.IndexOf("*/", 2, StringComparison.Ordinal);
			if (end > 0)
			{
				commentStart = rest.Substring(0, end + 2);
				rest = rest.Substring(end + 2).TrimStart();
			}
		}
		int trailing = rest.IndexOf("/*", StringComparison.Ordinal);
		if (trailing > 0)
		{
			commentEnd = rest.Substring(trailing).Trim();
			rest = rest.Substring(0, trailing);
		}
		else
		{
			int lineComment = rest.IndexOf(LineCommentStart, StringComparison.Ordinal);
			if (lineComment > 0)
			{
				commentEnd = rest.Substring(lineComment).Trim();
				rest = rest.Substring(0, lineComment);
			}
		}
		name = rest.Trim();
	}
}
