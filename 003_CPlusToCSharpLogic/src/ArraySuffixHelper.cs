/// <summary>
/// Splits the C++ array clause ("[10][20]") off a declarator.
/// </summary>
internal static class ArraySuffixHelper
{
	/// <summary>
	/// Removes the bracket groups that follow the declared name (before any "= initializer" or
	/// constructor arguments). dimensions is the removed text with its sizes ("[10][20]"), or ""
	/// when every bracket is empty; rank is the C# jagged rank, one "[]" per group ("" when none).
	/// </summary>
	public static void ExtractArrayDimensions(ref string declarator, out string dimensions, out string rank)
	{
		dimensions = "";
		rank = "";
		int regionEnd = declarator.Length;
		int equals = FindTopLevelEquals(declarator);
		if (equals > -1)
			regionEnd = equals;
		int end = regionEnd;
		while (end > 0 && char.IsWhiteSpace(declarator[end - 1]))
			end--;
		// "name[3](args)": constructor arguments after the brackets are kept in place.
		if (end > 0 && declarator[end - 1] == ')')
		{
			int open = SourceScan.FindOpening(declarator, end - 1);
			int beforeOpen = open - 1;
			while (beforeOpen >= 0 && char.IsWhiteSpace(declarator[beforeOpen]))
				beforeOpen--;
			if (open > 0 && beforeOpen >= 0 && declarator[beforeOpen] == ']')
				end = beforeOpen + 1;
		}
		int start = end;
		while (start > 0 && declarator[start - 1] == ']')
		{
			int open = SourceScan.FindOpening(declarator, start - 1);
			if (open < 0)
				break;
			start = open;
			while (start > 0 && char.IsWhiteSpace(declarator[start - 1]) && declarator.LastIndexOf(']', start - 1) == start - 2)
				start--;
		}
		if (start == end)
			return;
		string clause = declarator.Substring(start, end - start);
		declarator = declarator.Remove(start, end - start);
		bool hasSize = false;
		int groups = 0;
		System.Text.StringBuilder sizes = new();
		int i = 0;
		while (i < clause.Length)
		{
			if (clause[i] == '[')
			{
				int close = SourceScan.FindClosing(clause, i);
				if (close < 0)
					break;
				string size = clause.Substring(i + 1, close - i - 1).Trim();
				hasSize |= size.Length > 0;
				sizes.Append('[').Append(size).Append(']');
				groups++;
				i = close + 1;
			}
			else
				i++;
		}
		dimensions = hasSize ? sizes.ToString() : "";
		rank = string.Concat(System.Linq.Enumerable.Repeat("[]", groups));
	}

	private static int FindTopLevelEquals(string text)
	{
		int depth = 0;
		int i = 0;
		while (i < text.Length)
		{
			int next = SourceScan.SkipLiteral(text, i);
			if (next != i)
			{
				i = next;
				continue;
			}
			char c = text[i];
			if (c == '(' || c == '[' || c == '{')
				depth++;
			else if (c == ')' || c == ']' || c == '}')
				depth--;
			else if (c == '=' && depth == 0 && (i + 1 >= text.Length || text[i + 1] != '=') && (i == 0 || "=!<>".IndexOf(text[i - 1]) < 0))
				return i;
			i++;
		}
		return -1;
	}
}
