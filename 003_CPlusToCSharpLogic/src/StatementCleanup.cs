using System.Text;

/// <summary>
/// The last tidy-up of a converted statement.
/// </summary>
internal static class StatementCleanup
{
	/// <summary>
	/// Removes the spacing and punctuation left over by the rewrites: a space before ';' or ',',
	/// spaces just inside parentheses, runs of spaces and a doubled ";;" at the end. Literals,
	/// comments and the indentation are kept; "for (;;)" keeps its semicolons.
	/// </summary>
	public static void TidySpacing(ref string line)
	{
		string indent = LineText.Indentation(line);
		string code = line.Substring(indent.Length);
		if (code.Length == 0)
			return;

		StringBuilder result = new StringBuilder(code.Length);
		for (int i = 0; i < code.Length; i++)
		{
			char c = code[i];
			if (c == '"' || c == '\'')
			{
				int end = CodeScan.SkipLiteral(code, i);
				result.Append(code, i, end - i + 1);
				i = end;
				continue;
			}
			if (c == '/' && i + 1 < code.Length && code[i + 1] == '/')
			{
				result.Append(code, i, code.Length - i);
				break;
			}
			if (c == ' ')
			{
				char previous = result.Length > 0 ? result[result.Length - 1] : '\0';
				int next = i;
				while (next < code.Length && code[next] == ' ')
					next++;
				char following = next < code.Length ? code[next] : '\0';
				bool comment = following == '/' && next + 1 < code.Length && code[next + 1] == '/';
				if (previous == ' ' || previous == '(' || (!comment && (following == ';' || following == ',' || following == ')')))
				{
					i = next - 1;
					continue;
				}
			}
			result.Append(c);
		}

		string tidy = result.ToString().TrimEnd();
		if (tidy.EndsWith(";;") && !tidy.StartsWith("for"))
			tidy = tidy.Substring(0, tidy.Length - 1);
		line = indent + tidy;
	}
}
